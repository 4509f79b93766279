/*
 * Splits command-line tokens into plain arguments, options and option-value pairs and passes each
 * to the subscribers of the matching event. Each handler returns whether it accepted the token,
 * and a token fails only when no subscriber accepted it. Every failure surfaces as
 * CommandLineParserException; any other exception is wrapped with the offending token.
 */
using System;
using CommonUtility;

namespace DalleZo.Utility
{
	public class CommandLineParserException : Exception
	{
		public CommandLineParserException(string s)
			: base(s)
		{
		}

		public CommandLineParserException(string s, Exception inner)
			: base(s,inner)
		{
		}
	}

	public class CommandLineParser
	{
		public event ArgumentHandler		ArgumentEvent;
		public event OptionAndValueHandler	OptionAndValueEvent;
		public event OptionHandler			OptionEvent;

		public void Parse(string[] args)
		{
			CommonUtility.Param.ArrayNotNull(args);

			foreach (string token in args)
			{
				try
				{
					// A bare prefix has no option name, and "/:" would otherwise pass on an empty
					// name and an empty value.
					if (token == "/" || token == "/:" || token == "-" || token == "-:")
						throw new CommandLineParserException("Illegal parameter: " + token);

					// An empty token counts as a plain argument, which also keeps token[0] from
					// being read on an empty string.
					if (token.Length == 0 || (token[0] != '/' && token[0] != '-'))
						OnArgument(token);
					else
					{
						// Only the first colon splits. Example: "-Out:a:b" gives the name "out",
						// lowercased, and the value "a:b", passed unchanged.
						int posColon = token.IndexOf(':');
						if (posColon == -1)
						{
							string optionName = token.Substring(1).ToLower();
							OnOption(optionName);
						}
						else
						{
							string optionName = token.Substring(1, posColon-1).ToLower();
							string optionValue = token.Substring(posColon+1);
							OnOption(optionName, optionValue);
						}
					}
				}
				catch (CommandLineParserException)
				{
					// Rethrown as is, so the parser's own messages are not wrapped a second time.
					throw;
				}
				catch (Exception e)
				{
					throw new CommandLineParserException("Problem parsing command line parameter " + token, e);
				}
			}
		}

		private void OnArgument(string argument)
		{
			bool argumentWasHandled = false;
			if (ArgumentEvent != null)
			{
				Delegate[] receivers = ArgumentEvent.GetInvocationList();
				for (int i = 0; i < receivers.Length; i++)
				{
					// thisHandled is computed before the OR, so every subscriber is called even
					// after an earlier one has accepted the token.
					bool thisHandled = ((ArgumentHandler)receivers[i])(argument);
					argumentWasHandled = argumentWasHandled || thisHandled;
				}
			}
			if (!argumentWasHandled)
				throw new CommandLineParserException("Unrecognized argument: " + argument);
		}

		private void OnOption(string optionName, string optionValue)
		{
			bool argumentWasHandled = false;
			if (OptionAndValueEvent != null)
			{
				Delegate[] receivers = OptionAndValueEvent.GetInvocationList();
				for (int i = 0; i < receivers.Length; i++)
				{
					bool thisHandled = ((OptionAndValueHandler)receivers[i])(optionName, optionValue);
					argumentWasHandled = argumentWasHandled || thisHandled;
				}
			}
			if (!argumentWasHandled)
				throw new CommandLineParserException("Unrecognized argument: " + optionName);
		}

		private void OnOption(string optionName)
		{
			bool argumentWasHandled = false;
			if (OptionEvent != null)
			{
				Delegate[] receivers = OptionEvent.GetInvocationList();
				for (int i = 0; i < receivers.Length; i++)
				{
					bool thisHandled = ((OptionHandler)receivers[i])(optionName);
					argumentWasHandled = argumentWasHandled || thisHandled;
				}
			}
			if (!argumentWasHandled)
				throw new CommandLineParserException("Unrecognized argument: " + optionName);
		}
	}
}
