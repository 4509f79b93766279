using System;
using System.Collections;
using CommonUtility;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;

namespace DalleZo.Avalanche.Charts.Expressions
{
  /// <summary>
  /// Builds a function for every combination of how the template's fields can be exposed as
  /// parameters.
  /// </summary>
  public class StudyTemplateBasedFunctionCreator
  {
    public StudyTemplateBasedFunctionCreator(StudyTemplate5 studyTemplate, Kit kit, TimeSeriesProperties timeSeriesProperties)
    {
      Param.NotNull(studyTemplate);
      Param.NotNull(kit);
      myStudyTemplate = studyTemplate;
      myKit = kit;
      myTimeSeriesProperties = timeSeriesProperties;
    }

    public FunctionCollection BuildAll()
    {
      FunctionCollection c = new FunctionCollection();
      StudyTemplateProperty[][] all = buildAll();
      for(int k=0;k<all.Length;k++)
      {
        c.Add(new StudyTemplateBasedFunction(myStudyTemplate, myKit, myTimeSeriesProperties, all[k]));
      }

      return c;
    }

    private StudyTemplateProperty[][] buildAll()
    {
      allPropertiesArrays = new ArrayList();
      ArrayList currentPropertiesArray = new ArrayList();
      // Index -1 makes the recursion start at field 0.
      build(currentPropertiesArray, -1, false);
      ArrayList finalPropertiesArrays = new ArrayList();
      foreach(ArrayList a in allPropertiesArrays)
      {
        finalPropertiesArrays.Add(
          (StudyTemplateProperty[])a.ToArray(typeof(StudyTemplateProperty)));
      }
      return (StudyTemplateProperty[][])finalPropertiesArrays.ToArray(typeof(StudyTemplateProperty[]));
    }

    //stop if we reached the last elt in fields
    // if the current element is a data source and field(s), try rest of the fields without the current element,
    //   and turn it into field(s) as well (storing separate lists)
    // if the current element is a field, 
    //   first, try rest of the fields after subtituting current default field
    //   next, try rest of the field after trying the next field
    // careful not to try to substitute default twice - once directly, and once through next field

    private void build(ArrayList currentPropertiesArray, int lastPropertyIndex, bool usedDefaultSubstitution)
    {
      int i = lastPropertyIndex + 1;
      if(i >= myStudyTemplate.Fields.Count)
      {
        // Every complete path through the fields becomes one parameter list.
        allPropertiesArrays.Add(currentPropertiesArray);
        return;
      }
      StudyTemplateProperty p = myStudyTemplate.Fields[i].Value;
      if(p is DataSourceAndFieldsProperty)
      {
        // alternative 1 - don't substitute anything, but make field(s) into fields
        ArrayList allFieldsArrayList = (ArrayList)currentPropertiesArray.Clone();

        allFieldsArrayList.Add(p);

        // alternative 2 - turn fields into fields of their type
        ArrayList allFieldsAsFieldsArrayList = (ArrayList)allFieldsArrayList.Clone();
        foreach(FieldProperty fp in ((DataSourceAndFieldsProperty)p).Fields)
        {
          allFieldsAsFieldsArrayList.Add(fp);
        }

        // Both branches are explored: the data source kept as one parameter, and additionally
        // split into its fields.
        build(allFieldsArrayList, i, usedDefaultSubstitution);
        build(allFieldsAsFieldsArrayList, i, usedDefaultSubstitution);
      }
      else // field - substitute with current if not substituted yet, or try next field
      {
        ArrayList subtitutedByCurrentArrayList = (ArrayList)currentPropertiesArray.Clone();
        subtitutedByCurrentArrayList.Add(p);
        // This branch leaves the field out and marks the default as substituted, so later fields
        // cannot be left out again.
        build(currentPropertiesArray, i, true);
        // Keeping the field does not pass on the flag, so only one field per list is ever left
        // out.
        if(!usedDefaultSubstitution)
        {
          build(subtitutedByCurrentArrayList, i, false);
        }
      }
    }

    private readonly StudyTemplate5 myStudyTemplate;
    private readonly Kit myKit;
    private readonly TimeSeriesProperties myTimeSeriesProperties;
    private ArrayList allPropertiesArrays;

  }
}
