/*
 * Defines OutputFields subclasses that list which output sections a request asks for. Several
 * variants combine the securityMaster, priceMaster and corpAction arrays, and each constructor
 * copies the given sequences into arrays, so later changes to the sources do not affect the spec.
 * The NAV and bond-curve variants take no arguments and fill in fixed selectors instead.
 */
using System.Linq;
using System.Collections.Generic;

namespace DORLABEX.IDAPI.Data {
  internal class OutputFieldsSMandPM : OutputFields {

    public string [] securityMaster;
    public string [] priceMaster;

    public OutputFieldsSMandPM (IEnumerable<string> smFields, IEnumerable<string> pmFields) {
      securityMaster = smFields.ToArray ();
      priceMaster = pmFields.ToArray ();
    }
  }
  internal class OutputFieldsSMandCA : OutputFields {

    public string [] securityMaster;
    public string [] corpAction;

    public OutputFieldsSMandCA (IEnumerable<string> smFields, IEnumerable<string> caTags) {
      securityMaster = smFields.ToArray ();
      corpAction = caTags.ToArray ();
    }
  }
  internal class OutputFieldsPMandCA : OutputFields {

    public string [] priceMaster;
    public string [] corpAction;

    public OutputFieldsPMandCA (IEnumerable<string> pmFields, IEnumerable<string> caTags) {
      priceMaster = pmFields.ToArray ();
      corpAction = caTags.ToArray ();
    }
  }
  internal class OutputFieldsAll : OutputFields {

    public string [] securityMaster;
    public string [] priceMaster;
    public string [] corpAction;

    public OutputFieldsAll (IEnumerable<string> smFields, IEnumerable<string> pmFields, IEnumerable<string> caTags) {
      securityMaster = smFields.ToArray ();
      priceMaster = pmFields.ToArray ();
      corpAction = caTags.ToArray ();
    }
  }
  internal class OutputFieldsNAV : OutputFields {
    public string navHistory;

    public OutputFieldsNAV () {
      // NAV history is always requested as "all".
      navHistory = "all";
    }
  }
  internal class OutputFieldsBondCurve : OutputFields {

    public string [] curveHeaderData;
    public string [] curveValue;

    public OutputFieldsBondCurve () {
      // Both the curve header and the curve values are requested as "all".
      curveHeaderData = new string [] {"all"};
      curveValue = new string [] {"all"};
    }
  }
  internal class OutputFieldsBondCurveTenors : OutputFields {

    public string [] curveValue;

    public OutputFieldsBondCurveTenors () {
      // Requests only the tenor path of the curve points.
      curveValue = new string [] {"curveValues.curvePoints.tenor"};
    }
  }
}
