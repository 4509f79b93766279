/*
 * Immutable value carrying an error message, and ToString returns the text unchanged.
 */
using CU;

namespace CU {
	public struct Error {
		public readonly string Text;

		public Error(string text) {
			Text = text;
		}

		public Error(Error other) {
			Text = other.Text;
		}

		public override string ToString() => Text;
	}
}
