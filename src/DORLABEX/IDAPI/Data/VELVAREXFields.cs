/*
 * Builds the calculated fields of IDAPIFields: each one is a new IDAPIField paired with a
 * calculator whose inputs are existing fields looked up by name, and each pair is stored in the
 * static ourCalculators dictionary. The pricing group combines five regional inputs, for most
 * fields followed by the five matching Evaluation Snap fields, and is filed under the
 * latest-prices tree path. The US 3PM group maps a single New York 1500 input onto its own field
 * and is filed under the regional-prices path. All of these fields then get their calculator, a
 * name entry in ourAllFieldsByName, and a place at the end of ourAllFields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data
{
  public partial class IDAPIFields
  {
    /// <summary>
    /// The order of steps matters here. The pricing fields are registered by the loop below before
    /// any US 3PM field enters ourCalculators, so that loop stamps the latest-prices path only on
    /// the pricing group. ourAllFields must already hold the base fields, because the final array
    /// is built by appending the calculated fields to it.
    /// </summary>
    private static void createCalculatedFields()
    {
      // The dictionary is created fresh, so calculators from an earlier run are dropped. Every
      // registration below writes into this new instance, and the final step reads its Keys.
      ourCalculators = new Dictionary<IDAPIField, IDAPIFieldCalculator>();

      #region Country Specific

      #region Pricing

      {
        // Each braced block scopes its own field and calculator variables, so the same names can
        // be reused block after block without clashing.
        var field = new IDAPIField("Bid Evaluation", typeof(double));
        // This one calculator type serves the evaluation, yield, currency, source, benchmark ID
        // and flag fields. They all receive ten inputs in the same layout.
        var calculator = new IDAPIOneOfByTimeFieldCalculator();
        // The five regional value fields come first, ordered 1300 London, 1615 London, 1500 New
        // York, 1600 New York, 1930 Australia. They are followed by the five Evaluation Snap
        // fields in that same regional order. If a region is added or reordered, keep both halves
        // in the same sequence, because any positional relation the calculator draws between a
        // value and a snap rests on it.
        calculator.SetInputFields(
          GetFieldByName("Bid Evaluation Market Convention - 1300 London"), GetFieldByName("Bid Evaluation Market Convention - 1615 London"),
          GetFieldByName("Bid Evaluation Market Convention - 1500 New York"), GetFieldByName("Bid Evaluation Market Convention - 1600 New York"),
          GetFieldByName("Bid Evaluation Market Convention - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        // The output field is attached to the calculator here. It also becomes the dictionary key
        // on the next line, so the key and the calculator's output are the same object.
        calculator.SetOutputField(field);
        // Registration uses indexer assignment, so a second entry with an equal key would silently
        // replace the first one instead of throwing.
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Mean Evaluation", typeof(double));
        var calculator = new IDAPIOneOfByTimeFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Mean Evaluation Market Convention - 1300 London"), GetFieldByName("Mean Evaluation Market Convention - 1615 London"),
          GetFieldByName("Mean Evaluation Market Convention - 1500 New York"), GetFieldByName("Mean Evaluation Market Convention - 1600 New York"),
          GetFieldByName("Mean Evaluation Market Convention - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Ask Evaluation", typeof(double));
        var calculator = new IDAPIOneOfByTimeFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Ask Evaluation Market Convention - 1300 London"), GetFieldByName("Ask Evaluation Market Convention - 1615 London"),
          GetFieldByName("Ask Evaluation Market Convention - 1500 New York"), GetFieldByName("Ask Evaluation Market Convention - 1600 New York"),
          GetFieldByName("Ask Evaluation Market Convention - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Bid Yield", typeof(double));
        var calculator = new IDAPIOneOfByTimeFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Bid Yield - 1300 London"), GetFieldByName("Bid Yield - 1615 London"), GetFieldByName("Bid Yield - 1500 New York"),
          GetFieldByName("Bid Yield - 1600 New York"), GetFieldByName("Bid Yield - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Mean Yield", typeof(double));
        var calculator = new IDAPIOneOfByTimeFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Mean Yield - 1300 London"), GetFieldByName("Mean Yield - 1615 London"), GetFieldByName("Mean Yield - 1500 New York"),
          GetFieldByName("Mean Yield - 1600 New York"), GetFieldByName("Mean Yield - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Ask Yield", typeof(double));
        var calculator = new IDAPIOneOfByTimeFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Ask Yield - 1300 London"), GetFieldByName("Ask Yield - 1615 London"), GetFieldByName("Ask Yield - 1500 New York"),
          GetFieldByName("Ask Yield - 1600 New York"), GetFieldByName("Ask Yield - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        // Unlike the price and yield fields, both date fields pass only the five regional date
        // inputs, with no Evaluation Snap fields. They use IDAPIEvalDateFieldCalculator rather
        // than the one-of-by-time type.
        var field = new IDAPIField("Evaluation Date", typeof(DateTime));
        var calculator = new IDAPIEvalDateFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Evaluation Date - 1300 London"), GetFieldByName("Evaluation Date - 1615 London"),
          GetFieldByName("Evaluation Date - 1500 New York"), GetFieldByName("Evaluation Date - 1600 New York"),
          GetFieldByName("Evaluation Date - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Price to Date", typeof(DateTime));
        var calculator = new IDAPIEvalDateFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Price to Date - 1300 London"), GetFieldByName("Price to Date - 1615 London"),
          GetFieldByName("Price to Date - 1500 New York"), GetFieldByName("Price to Date - 1600 New York"),
          GetFieldByName("Price to Date - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        // All three spread fields use IDAPIPriorityMultiFieldCalculator. They still pass the same
        // ten-input layout of five regional values followed by five snap fields.
        var field = new IDAPIField("Bid Evaluation Spread", typeof(double));
        var calculator = new IDAPIPriorityMultiFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Bid Evaluation Spread - 1300 London"), GetFieldByName("Bid Evaluation Spread - 1615 London"),
          GetFieldByName("Bid Evaluation Spread - 1500 New York"), GetFieldByName("Bid Evaluation Spread - 1600 New York"),
          GetFieldByName("Bid Evaluation Spread - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Mean Evaluation Spread", typeof(double));
        var calculator = new IDAPIPriorityMultiFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Mean Evaluation Spread - 1300 London"), GetFieldByName("Mean Evaluation Spread - 1615 London"),
          GetFieldByName("Mean Evaluation Spread - 1500 New York"), GetFieldByName("Mean Evaluation Spread - 1600 New York"),
          GetFieldByName("Mean Evaluation Spread - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Ask Evaluation Spread", typeof(double));
        var calculator = new IDAPIPriorityMultiFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Ask Evaluation Spread - 1300 London"), GetFieldByName("Ask Evaluation Spread - 1615 London"),
          GetFieldByName("Ask Evaluation Spread - 1500 New York"), GetFieldByName("Ask Evaluation Spread - 1600 New York"),
          GetFieldByName("Ask Evaluation Spread - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        // Benchmark Name is the one pricing field built with IDAPIOneOfFieldCalculator. It
        // receives just the five regional name fields and no snap fields.
        var field = new IDAPIField("Benchmark Name", typeof(string));
        var calculator = new IDAPIOneOfFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Benchmark Name - 1300 London"), GetFieldByName("Benchmark Name - 1615 London"),
          GetFieldByName("Benchmark Name - 1500 New York"), GetFieldByName("Benchmark Name - 1600 New York"),
          GetFieldByName("Benchmark Name - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Price Currency", typeof(string));
        var calculator = new IDAPIOneOfByTimeFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Price Currency - 1300 London"), GetFieldByName("Price Currency - 1615 London"),
          GetFieldByName("Price Currency - 1500 New York"), GetFieldByName("Price Currency - 1600 New York"),
          GetFieldByName("Price Currency - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        // The "currency" mapping tag is set only on Price Currency and its US 3PM counterpart.
        // Neither ISO variant gets it, so any tag-driven handling applies to the non-ISO fields
        // alone.
        calculator.SetMappingTag("currency");
        ourCalculators[field] = calculator;
      }

      {
        // The ISO inputs put the ISO suffix after the region, as in "Price Currency - 1300 London
        // ISO". The names must match that form exactly for GetFieldByName to find them.
        var field = new IDAPIField("Price Currency ISO", typeof(string));
        var calculator = new IDAPIOneOfByTimeFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Price Currency - 1300 London ISO"), GetFieldByName("Price Currency - 1615 London ISO"),
          GetFieldByName("Price Currency - 1500 New York ISO"), GetFieldByName("Price Currency - 1600 New York ISO"),
          GetFieldByName("Price Currency - 1930 Australia ISO"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Price Source", typeof(string));
        var calculator = new IDAPIOneOfByTimeFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Price Source - 1300 London"), GetFieldByName("Price Source - 1615 London"),
          GetFieldByName("Price Source - 1500 New York"), GetFieldByName("Price Source - 1600 New York"),
          GetFieldByName("Price Source - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Evaluation Snap", typeof(string));
        // IDAPIStringByTimeFieldCalculator takes only the five snap fields. Its output comes from
        // the labels given by SetOutputValues.
        var calculator = new IDAPIStringByTimeFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Evaluation Snap - 1300 London"), GetFieldByName("Evaluation Snap - 1615 London"),
          GetFieldByName("Evaluation Snap - 1500 New York"), GetFieldByName("Evaluation Snap - 1600 New York"),
          GetFieldByName("Evaluation Snap - 1930 Australia"));
        // Five labels are given for the five snap inputs, in the same order. The first label goes
        // with 1300 London, and the third, "15:00 New York", goes with 1500 New York. Adding an
        // input without adding a label here would break that one-to-one order.
        calculator.SetOutputValues("13:00 London", "16:15 London", "15:00 New York", "16:00 New York", "17:30 Asia Pacific");
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        // This is the only field in the file built with extra constructor arguments beyond its
        // name and type.
        var field = new IDAPIField("Historic Evaluation Snap", typeof(string), null, "", false);
        // The historic snap field uses the same five snap inputs and the same five labels as the
        // Evaluation Snap field above, but a different calculator type.
        var calculator = new IDAPIHistoricStringBySnapFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Evaluation Snap - 1300 London"), GetFieldByName("Evaluation Snap - 1615 London"),
          GetFieldByName("Evaluation Snap - 1500 New York"), GetFieldByName("Evaluation Snap - 1600 New York"),
          GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputValues("13:00 London", "16:15 London", "15:00 New York", "16:00 New York", "17:30 Asia Pacific");
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Benchmark ID", typeof(string));
        var calculator = new IDAPIOneOfByTimeFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Benchmark ID - 1300 London"), GetFieldByName("Benchmark ID - 1615 London"),
          GetFieldByName("Benchmark ID - 1500 New York"), GetFieldByName("Benchmark ID - 1600 New York"),
          GetFieldByName("Benchmark ID - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Dirty Price Flag", typeof(bool));
        var calculator = new IDAPIOneOfByTimeFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Dirty Price Flag - 1300 London"), GetFieldByName("Dirty Price Flag - 1615 London"),
          GetFieldByName("Dirty Price Flag - 1500 New York"), GetFieldByName("Dirty Price Flag - 1600 New York"),
          GetFieldByName("Dirty Price Flag - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      {
        var field = new IDAPIField("Inflation Adjusted Flag", typeof(bool));
        var calculator = new IDAPIOneOfByTimeFieldCalculator();
        calculator.SetInputFields(
          GetFieldByName("Inflation Adjusted Flag - 1300 London"), GetFieldByName("Inflation Adjusted Flag - 1615 London"),
          GetFieldByName("Inflation Adjusted Flag - 1500 New York"), GetFieldByName("Inflation Adjusted Flag - 1600 New York"),
          GetFieldByName("Inflation Adjusted Flag - 1930 Australia"), GetFieldByName("Evaluation Snap - 1300 London"),
          GetFieldByName("Evaluation Snap - 1615 London"), GetFieldByName("Evaluation Snap - 1500 New York"),
          GetFieldByName("Evaluation Snap - 1600 New York"), GetFieldByName("Evaluation Snap - 1930 Australia"));
        calculator.SetOutputField(field);
        ourCalculators[field] = calculator;
      }

      // At this point ourCalculators holds only the pricing fields created above. So only those
      // fields get the latest-prices path, and the US 3PM group gets its own path further down.
      // The loop changes properties of the key objects, not the dictionary, so iterating Keys
      // while doing so is allowed.
      foreach (var field in ourCalculators.Keys)
      {
        // The tree path is a single string, with '/' inside the first segment and '|' between
        // segments. It is copied unchanged onto every pricing field.
        field.TreePath = "Latest Pricing/Evaluation Data|Evaluated Prices|Latest Evaluated Prices";
        // The field receives the same calculator stored under it. This gives a link from the field
        // back to the object that produces its value.
        field.Calculator = ourCalculators[field];
        // Indexer assignment registers each calculated field under its name. If a field of the
        // same name was already present, it is replaced rather than causing an error.
        ourAllFieldsByName[field.Name] = field;
      }

      #endregion

      #region "3p"

      {
        // The US 3PM group collects into a local dictionary first. That lets its path and
        // registration loop touch only these fields before they are merged into ourCalculators.
        var fields = new Dictionary<IDAPIField, IDAPIFieldCalculator>();

        {
          var field = new IDAPIField("Bid Evaluation US 3PM", typeof(double));
          // Here the constructor takes both the single source field and the output field. There
          // are no separate SetInputFields or SetOutputField calls.
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Bid Evaluation Market Convention - 1500 New York"), field);
          // The key comes from the calculator's own output field, cast back to IDAPIField, so the
          // key is whatever the calculator reports. Add, unlike the indexer used in the pricing
          // group, throws ArgumentException if an equal key is already present.
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Mean Evaluation US 3PM", typeof(double));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Mean Evaluation Market Convention - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Ask Evaluation US 3PM", typeof(double));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Ask Evaluation Market Convention - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Evaluation Date US 3PM", typeof(DateTime));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Evaluation Date - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Evaluation Snap US 3PM", typeof(string));
          // IDAPIValueMappingFieldCalculator also takes a fixed string, "15:00 New York". That is
          // the same label given to the 1500 New York snap position in the Evaluation Snap
          // calculator above.
          var calculator = new IDAPIValueMappingFieldCalculator(GetFieldByName("Evaluation Snap - 1500 New York"), field, "15:00 New York");
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Price Currency US 3PM", typeof(string));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Price Currency - 1500 New York"), field);
          // The US 3PM currency field takes the same "currency" tag as the latest Price Currency
          // field. The ISO variant that follows gets no tag.
          calculator.SetMappingTag("currency");
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Price Currency US 3PM ISO", typeof(string));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Price Currency - 1500 New York ISO"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Price Source US 3PM", typeof(string));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Price Source - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Bid Yield US 3PM", typeof(double));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Bid Yield - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Mean Yield US 3PM", typeof(double));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Mean Yield - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Ask Yield US 3PM", typeof(double));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Ask Yield - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Bid Evaluation Spread US 3PM", typeof(double));
          // The three US 3PM spread fields use IDAPIPriorityFieldCalculator with one input. This
          // parallels the multi-input priority calculator used for the latest spread fields.
          var calculator = new IDAPIPriorityFieldCalculator(GetFieldByName("Bid Evaluation Spread - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Mean Evaluation Spread US 3PM", typeof(double));
          var calculator = new IDAPIPriorityFieldCalculator(GetFieldByName("Mean Evaluation Spread - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Ask Evaluation Spread US 3PM", typeof(double));
          var calculator = new IDAPIPriorityFieldCalculator(GetFieldByName("Ask Evaluation Spread - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Benchmark Name US 3PM", typeof(string));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Benchmark Name - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Price To Date US 3PM", typeof(DateTime));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Price To Date - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Dirty Price Flag US 3PM", typeof(double));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Dirty Price Flag - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Inflation Adjusted Flag US 3PM", typeof(double));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Inflation Adjusted Flag - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        {
          var field = new IDAPIField("Benchmark ID US 3PM", typeof(string));
          var calculator = new IDAPIMappingFieldCalculator(GetFieldByName("Benchmark ID - 1500 New York"), field);
          fields.Add((IDAPIField)calculator.GetOutputField(), calculator);
        }

        // The loop walks the local dictionary, not ourCalculators. Adding entries to
        // ourCalculators inside it therefore does not change the collection being enumerated.
        foreach (var field in fields.Keys)
        {
          // This path differs from the pricing one only in its last segment, which places these
          // fields beside the latest prices in the same tree.
          field.TreePath = "Latest Pricing/Evaluation Data|Evaluated Prices|Regional Evaluated Prices";
          field.Calculator = fields[field];
          // Like the pricing loop, this makes each US 3PM field findable by its name. An existing
          // entry with the same name is overwritten.
          ourAllFieldsByName[field.Name] = field;
          // Merging into ourCalculators here is what brings the US 3PM fields into the final
          // ourAllFields array. If this line is left out, they would have a calculator and a name
          // entry but would be missing from that array.
          ourCalculators[field] = fields[field];
        }

      }

      #endregion

      #endregion
      // The list is seeded with the existing fields, so the base fields keep their positions at
      // the front. The List constructor throws ArgumentNullException if ourAllFields is still
      // null.
      var fullFields = new List<IIDAPIField>(ourAllFields);
      // ourCalculators.Keys now holds both the pricing and the US 3PM fields, and all of them are
      // appended after the base fields.
      fullFields.AddRange(ourCalculators.Keys);
      // The static array is replaced with a new one, not extended in place. Any code that kept a
      // reference to the old array still sees only the base fields.
      ourAllFields = fullFields.ToArray();
    }
  }
}
