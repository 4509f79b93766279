/*
 * Turns tag lists into an output-field object for a request through static factories on
 * OutputFields. Create tests each list once, tries the three-list and two-list combinations before
 * the single ones, and hands the present lists to the matching subclass constructor. Each
 * single-list subclass copies its tags into one public array named for its list. The NAV and bond
 * curve factories take no input and return a new instance on every call.
 */
using System.Linq;

namespace DORLABEX.IDAPI.Data
{
    using System.Collections.Generic;

    public class OutputFields
    {
        /// <summary>
        /// Null or empty tag lists count as absent. Picks the subclass covering exactly the
        /// non-empty lists, and returns null when all three are absent.
        /// </summary>
        public static OutputFields Create(IEnumerable<string> smTags, IEnumerable<string> pmTags, IEnumerable<string> caTags)
        {
            // Any stops at the first element, so a lazy sequence is enumerated again when the
            // chosen subclass copies it.
            bool sm = smTags != null && smTags.Any();
            bool pm = pmTags != null && pmTags.Any();
            bool ca = caTags != null && caTags.Any();
            if (sm && pm && ca)
            {
                return new OutputFieldsAll(smTags, pmTags, caTags);
            }
            else if (sm && pm)
            {
                return new OutputFieldsSMandPM(smTags, pmTags);
            }
            else if (sm && ca)
            {
                return new OutputFieldsSMandCA(smTags, caTags);
            }
            else if (pm && ca)
            {
                return new OutputFieldsPMandCA(pmTags, caTags);
            }
            // Reached only when at most one list has tags. For example, only pmTags non-empty
            // gives OutputFieldsPM.
            if (sm)
            {
                return new OutputFieldsSM(smTags);
            }
            else if (pm)
            {
                return new OutputFieldsPM(pmTags);
            }
            else if (ca)
            {
                return new OutputFieldsCA(caTags);
            }
            return null;
        }
        public static OutputFields CreateNAV()
        {
            return new OutputFieldsNAV();
        }
        public static OutputFields CreateBondCurve()
        {
            return new OutputFieldsBondCurve();
        }
        public static OutputFields CreateBondCurveTenors()
        {
            return new OutputFieldsBondCurveTenors();
        }
    }
    internal class OutputFieldsSM : OutputFields
    {
        public string[] securityMaster;
        public OutputFieldsSM(IEnumerable<string> tags)
        {

            // ToArray copies the tags, so later changes to the source sequence are not seen.
            securityMaster = tags.ToArray();
        }
    }
    internal class OutputFieldsPM : OutputFields
    {
        public string[] priceMaster;

        public OutputFieldsPM(IEnumerable<string> tags)
        {
            // Create passes a list here only after its Any check, so tags is not null on that
            // path.
            priceMaster = tags.ToArray();
        }
    }

    internal class OutputFieldsCA : OutputFields
    {
        public string[] corpAction;

        public OutputFieldsCA(IEnumerable<string> tags)
        {
            corpAction = tags.ToArray();
        }
    }
}
