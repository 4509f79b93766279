/*
 * Opens streams over resources embedded in this assembly. Each AvalancheXMLs property passes a
 * fixed relative name to GetEmbeddedResourceStream, which adds the namespace prefix and asks the
 * assembly manifest for the stream.
 */
using System.Reflection;
using System.IO;

namespace DalleZo.Avalanche
{
	class EmbeddedResourceLoader
	{
		#region Resource "Load" Functions
		/// <summary>
		/// Filled on the first request and reused by every later one.
		/// </summary>
		static Assembly thisAssembly;

		/// <summary>
		/// Names are prefixed with the namespace, so "XMLs.Studies.xml" becomes
		/// "DalleZo.Avalanche.XMLs.Studies.xml"; an unknown name yields null.
		/// </summary>
		internal static Stream GetEmbeddedResourceStream(string fileName)
		{
			if (thisAssembly == null)
			{
				thisAssembly = Assembly.GetAssembly(typeof(EmbeddedResourceLoader));
			}
			Stream stream = thisAssembly.GetManifestResourceStream("DalleZo.Avalanche."+fileName);
			return stream;
		}
		#endregion
	}
	
	/// <summary>
	/// Each property read opens a new stream, so repeated reads share no position and each caller
	/// owns and closes its own stream.
	/// </summary>
	public class AvalancheXMLs
	{
		public static System.IO.Stream FieldInfo
		{
			get
			{
				System.IO.Stream stream = EmbeddedResourceLoader.GetEmbeddedResourceStream("XMLs.FieldInfo.xml");
				return stream;
			}
		}

        public static System.IO.Stream StudiesDefinitions
        {
            get
            {
                System.IO.Stream stream = EmbeddedResourceLoader.GetEmbeddedResourceStream("XMLs.Studies.xml");
                return stream;
            }
        }
        public static System.IO.Stream CurrenciesDefinitions
        {
            get
            {
                System.IO.Stream stream = EmbeddedResourceLoader.GetEmbeddedResourceStream("XMLs.CurrencyInfo.xml");
                return stream;
            }
        }

    }

}
