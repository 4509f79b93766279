/*
 * Defines a callback type that receives a search string and a list of string values.
 */
using System.Collections.Generic;

public delegate void AutosuggestCallback(string search, List<string> values);
