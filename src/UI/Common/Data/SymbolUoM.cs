/*
 * Splits a name of the form [cast]item[postfix] into its three parts, where each bracketed part is
 * optional and is kept with its brackets.
 */
namespace UI.Common.Data
{
    public class SymbolUoM
    {
        const string start = "[";
        const string end = "]";

        public SymbolUoM(string itemNameExtended)
        {
            item = itemNameExtended;
            cast = postfix = null;
            if (string.IsNullOrWhiteSpace(itemNameExtended))
            {
                item = "";
                return;
            }
            var start_index = itemNameExtended.IndexOf(start);  //index start of first bracket text
            var end_index = itemNameExtended.IndexOf(end);      //index end of first bracket text
            var lstart_index = itemNameExtended.LastIndexOf(start);    //index start of last bracket text
            var lend_index = itemNameExtended.LastIndexOf(end);    //index end of last bracket text
            // The first bracket pair counts as the cast only when the text starts with [.
            if (start_index < 0 || end_index < 0 || start_index > 0) start_index = end_index = -1;
            // The last pair counts as the postfix only when the text ends with ] and the pair
            // differs from the cast pair, so [kg] alone is a cast with an empty item.
            if (lstart_index < 0 || lend_index < 0 || lend_index < itemNameExtended.Length - 1 || start_index == lstart_index || end_index == lend_index) lstart_index = lend_index = -1;

            // Without either pair, item keeps the whole input and cast and postfix stay null.
            if (start_index < 0 && lstart_index < 0) return;

            if (start_index > -1 && end_index > -1) cast = itemNameExtended.Substring(start_index, end_index - start_index + 1);
            if (lstart_index > -1 && lend_index > -1) postfix = itemNameExtended.Substring(lstart_index, lend_index - lstart_index + 1);

            // Example: [USD]Price[kg] gives cast [USD], postfix [kg], cut_left 5, cut_right 9 and
            // item Price.
            var cut_left = start_index > -1 ? end_index + 1 : 0;
            var cut_right = lstart_index > -1 ? lstart_index - 1 : itemNameExtended.Length - 1;
            item = itemNameExtended.Substring(cut_left, cut_right - cut_left + 1);



        }

        public string item { get; private set; }
        public string cast { get; private set; }
        public string postfix { get; private set; }

    }

}
