using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;

using CommonUtility;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies
{
	/// <summary>
	/// Plot drawn with a pen: adds a pen width and dash style to the base definition.
	/// ApplyPlotDefinitionsConfigurationData copies these two values only when both sides are of
	/// this type.
	/// </summary>
	[Serializable]
	public class LineLikePlotDefinition : PlotDefinition
	{
		private float myPenWidth;
		private System.Drawing.Drawing2D.DashStyle myPenDashStyle;

		public LineLikePlotDefinition(string name, string expression, PlotType t, 
        System.Drawing.Color color, float penWidth, System.Drawing.Drawing2D.DashStyle penDashStyle)
			: base (name, expression, t, color)
		{
			myPenWidth = penWidth;
			myPenDashStyle = penDashStyle;
		} // LineLikePlotDefinition

    /// <summary>
    /// Defaults to a solid pen of width 1.
    /// </summary>
    public LineLikePlotDefinition(string name, string expression, PlotType t,
        System.Drawing.Color color)
      : base(name, expression, t, color)
    {
      myPenWidth = 1;
      myPenDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
    } // LineLikePlotDefinition

        /// <summary>
        /// Leaves the pen at width 0 and DashStyle.Solid, the enum's zero value, not the width of 1
        /// that the shorter constructor gives. A deserializer then sets the fields.
        /// </summary>
        public LineLikePlotDefinition() { }


        public float PenWidth
		{
			get { return myPenWidth; }
			set { 
				if (myPenWidth != value)
				{
					myPenWidth = value;
				}
			}
		}

		public System.Drawing.Drawing2D.DashStyle PenDashStyle
		{
			get { return myPenDashStyle; }
			set
			{
				if (myPenDashStyle != value)
				{
					myPenDashStyle = value;
				}
			}
		}

		/// <summary>
		/// Used by clients to intelligently control PenWidth UI.
		/// </summary>
		public bool SupportsAutomaticWidth()
		{
            CommonUtility.Param.Check(false);
            return false;
		} // SupportsAutomaticWidth

	} // LineLikePlotDefinition


	/// <summary>
	/// XmlInclude lets XmlSerializer write and read LineLikePlotDefinition items in this
	/// collection, although the items are typed as PlotDefinition.
	/// </summary>
	[Serializable]
  [XmlInclude (typeof(LineLikePlotDefinition))]
	public class PlotDefinitionCollection : MyCollectionBase
	{
    public PlotDefinitionCollection()
    {
    }

		/// <summary>
		/// Each item is rebuilt with new PlotDefinition, so every copy is a plain PlotDefinition,
		/// even when the source item is a LineLikePlotDefinition.
		/// </summary>
		public PlotDefinitionCollection (PlotDefinitionCollection other) 
		{
			foreach (PlotDefinition pd in other)
			{
				Add (new PlotDefinition(pd));
			}
		} // PlotDefinitionCollection

    public PlotDefinitionCollection(
      System.Runtime.Serialization.SerializationInfo info, 
      System.Runtime.Serialization.StreamingContext context) 
      : base (info, context)
    {}

    public void Add (PlotDefinition f) 
    { 
        List.Add (f);
    }

    public PlotDefinition this [int index]
    {
      get{ return (PlotDefinition) List[index]; }
    }


		/// <summary>
		/// Exact, case-sensitive name match. Returns the first hit, or null when nothing matches.
		/// </summary>
		public PlotDefinition this [string name]
		{
			get
			{
				foreach (PlotDefinition pd in this.List)
				{
					if (pd.Name == name)
					{
						return pd;
					} // if
				} // foreach
				return null;
			} // get
		} // indexer [string]

	} // PlotDefinitionCollection

	/// <summary>
	/// Value holds either a data-source name (string) or a count of decimal places (int). The two
	/// XmlElement attributes let XmlSerializer write and read either type.
	/// </summary>
	[Serializable]
	public struct FormattingSpecification
	{
		[
			XmlElement(typeof(string))
			,XmlElement(typeof(int))
		]
		public object Value;
		
		public FormattingSpecification(string dataSourceName)
		{
			Value = dataSourceName;
		}

		public FormattingSpecification(int numDecimals)
		{
			Value = numDecimals;
		}
	}


	[Serializable]
	public class BandCollection : MyCollectionBase
	{
    public BandCollection()
    {
    }

		public BandCollection (BandCollection other) 
		{
			foreach (Band b in other)
			{
				Add (new Band(b));
			} // foreach
		} // BandCollection

    public BandCollection(
      System.Runtime.Serialization.SerializationInfo info, 
      System.Runtime.Serialization.StreamingContext context) 
      : base (info, context)
    {}
    
    public void Add (Band f) 
    { 
        List.Add (f);
    }

    public Band this [int index]
    {
      get{ return (Band) List[index]; }
    }

		/// <summary>
		/// Case-sensitive and first match wins. Bands built with the client constructor have
		/// upper-case names, so a lookup must use the upper-case form.
		/// </summary>
		public Band this [string name]
		{
			get
			{
				foreach (Band b in this.List)
				{
					if (b.Name == name)
					{
						return b;
					} // if
				} // foreach
				return null;
			} // get
		} // indexer [string]

	} // BandCollection

	[Serializable]
	public class Band
	{
		public string Name;
		public string Field1;
		public string Field2;

		// for serializing Color
		[field: XmlIgnore()]
		public System.Drawing.Color Color;
		/// <summary>
		/// Color is left out of XML, so the colour travels as a 32-bit ARGB int. FromArgb restores
		/// the channels but not a known-colour name, so Color.Red comes back with the same ARGB
		/// value yet no longer compares equal to Color.Red.
		/// </summary>
		[XmlElement()]
		public int ColorAsARGB
		{
			get { return Color.ToArgb(); }
			set { Color = System.Drawing.Color.FromArgb(value); }
		} // ColorAsARGB

		public Band()
		{
		}

		// For client usage
		public Band(string name, string field1, string field2, System.Drawing.Color color)
		{
			// Upper-casing agrees with the case-insensitive matching in
			// ApplyBandsConfigurationData. A null name throws here. The copy constructor keeps the
			// name exactly as it is.
			Name = name.ToUpper();
			Field1 = field1;
			Field2 = field2;
			Color = color;
		}

		// For copying
		public Band(Band other)
		{
			Name = other.Name;
			Field1 = other.Field1;
			Field2 = other.Field2;
			Color = other.Color;
		} // Band
	} // Band

	/// <summary>
	/// Uses custom ISerializable so that level lines written before Width and DashStyle existed can
	/// still be read.
	/// </summary>
	[Serializable]
	public class LevelLine : System.Runtime.Serialization.ISerializable
	{
		public string Name;
		public double Value;
		public System.Drawing.Color Color = System.Drawing.Color.Transparent;
		public float Width;
		public System.Drawing.Drawing2D.DashStyle DashStyle;
		
		public LevelLine()
		{
		}

        // this constructor is required for serialization to support backward compatibility (as we had no Width and DashStyle before).
        public LevelLine(
          System.Runtime.Serialization.SerializationInfo info, 
          System.Runtime.Serialization.StreamingContext context)
        {
          Name = info.GetString("Name");
          Value = info.GetDouble("Value");
          Color = (System.Drawing.Color)info.GetValue("Color", typeof(System.Drawing.Color));
          // Older streams hold only Name, Value and Color, which is three members. GetObjectData
          // always writes five, so anything this class writes takes this branch.
          if (info.MemberCount > 3)
          {
            Width = info.GetSingle("Width");
            DashStyle = (System.Drawing.Drawing2D.DashStyle)info.GetValue("DashStyle", typeof(System.Drawing.Drawing2D.DashStyle));
          }
          else
          {
            Width = 0;                  // default width
            DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;   //default dash style
          }
        }

        // must have if we support Serialization.
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
        {
          info.AddValue("Name", this.Name);
          info.AddValue("Value", this.Value);
          info.AddValue("Color", this.Color);
          info.AddValue("Width", this.Width);
          info.AddValue("DashStyle", this.DashStyle);
        }
	} // LevelLine

	[Serializable]
	public class LevelLineCollection : MyCollectionBase
	{
    public LevelLineCollection()
    {
    }
    
    public LevelLineCollection(
      System.Runtime.Serialization.SerializationInfo info, 
      System.Runtime.Serialization.StreamingContext context) 
      : base (info, context)
    {}

    public void Add (LevelLine f) 
    { 
        List.Add (f);
    }

    public LevelLine this [int index]
    {
      get{ return (LevelLine) List[index]; }
    }

		public LevelLine this [string name]
		{
			get
			{
				foreach (LevelLine b in this.List)
				{
					if (b.Name == name)
					{
						return b;
					} // if
				} // foreach
				return null;
			} // get
		} // indexer [string]

	} // LevelLineCollection

	[Serializable]
	public class StudyTemplate
	{
    public StudyTemplateFields Fields = new StudyTemplateFields();
    public string StudyCode = "";
    public PlotDefinitionCollection Plots = new PlotDefinitionCollection();
    /// <summary>
    /// Defaults to two decimal places. A template that formats by data source replaces this with a
    /// string spec.
    /// </summary>
    public FormattingSpecification FormattingSpecification = new FormattingSpecification(2);
    public string ShortName = "";
    public string LongName = "";
    public StudyPlacement StudyPlacement;
    public readonly int Version = 1; // this version always stays 1. Used by Load etc.
    public Guid Guid; //not readonly because we want to leave its value as Guid.Empty from XML templates

    // returns signature of study with specific inputs
		public string ToString(IDictionary inputNames)
		{
			// Builds the display signature, for example "Moving Average (X, 9)". Int, double and
			// enum fields show their default values, and data-source fields show the text that
			// inputNames maps to the property's Name. The ")" is added only if some argument was
			// appended, so a template without arguments yields the bare LongName.
			StringBuilder desc = new StringBuilder();
			desc.Append(LongName);
			  
      // append arguments
			bool firstArg = true;
			foreach (StudyTemplateField field in Fields)
			{
				if (field.Value is IntProperty)
				{
					IntProperty p = (field.Value as IntProperty);
          if (p.DefaultValue != null)
          {
            AppendParam (desc, ref firstArg, p.DefaultValue.Value.ToString());
          }
				}
        else if (field.Value is DoubleProperty)
        {
          DoubleProperty p = (field.Value as DoubleProperty);
          if (p.DefaultValue != null)
          {
            AppendParam (desc, ref firstArg, p.DefaultValue.Value.ToString());
          }
        }
				else if (field.Value is DataSourceAndFieldsProperty)
				{
					DataSourceAndFieldsProperty p = (field.Value as DataSourceAndFieldsProperty);
          AppendParam (desc, ref firstArg, (string) inputNames[p.Name]);
				}
				else if (field.Value is EnumProperty)
				{
					EnumProperty p = (field.Value as EnumProperty);
          if (p.DefaultValue != null)
          {
            AppendParam (desc, ref firstArg, p.DefaultValue.Value);
          }
				}
			}
			if (!firstArg)
			{
				desc.Append (')');
			}
			return desc.ToString();		
		
		} // ToString

		// returns study signature with default inputs
    public override string ToString()
    {
        // Same layout as the other overload, but data-source fields show their own DefaultValue.
        // This string is also the sort key used by SortByName.
        StringBuilder desc = new StringBuilder();
        desc.Append(LongName);

        // append arguments
        bool firstArg = true;
        foreach (StudyTemplateField field in Fields)
        {
            if (field.Value is IntProperty)
            {
                IntProperty p = (field.Value as IntProperty);
                if (p.DefaultValue != null)
                {
                    AppendParam(desc, ref firstArg, p.DefaultValue.Value.ToString());
                }
            }
            else if (field.Value is DoubleProperty)
            {
                DoubleProperty p = (field.Value as DoubleProperty);
                if (p.DefaultValue != null)
                {
                    AppendParam(desc, ref firstArg, p.DefaultValue.Value.ToString());
                }
            }
            else if (field.Value is DataSourceAndFieldsProperty)
            {
                DataSourceAndFieldsProperty p = (field.Value as DataSourceAndFieldsProperty);
                if (p.DefaultValue.ToString() != null)
                {
                    AppendParam(desc, ref firstArg, p.DefaultValue.ToString());
                }
            }
            else if (field.Value is EnumProperty)
            {
                EnumProperty p = (field.Value as EnumProperty);
                if (p.DefaultValue != null)
                {
                    AppendParam(desc, ref firstArg, p.DefaultValue.Value);
                }
            }
        }
        if (!firstArg)
        {
            desc.Append(')');
        }
        return desc.ToString();

    } // ToString

		/// <summary>
		/// The first call opens " (" and later calls add ", ". The caller closes with ")". For
		/// example, 9 then 2.5 gives " (9, 2.5". Numbers come from ToString in the current culture,
		/// so the decimal separator depends on the locale.
		/// </summary>
		private static void AppendParam (StringBuilder desc, ref bool firstArg, string s)
		{
			if (firstArg)
			{
				desc.Append(" (");
				firstArg = false;
			}
			else
			{
				desc.Append(", ");
			}
			
			desc.Append(s);
		} // AppendParam
	} // StudyTemplate

	[Serializable]
	public class StudyTemplate2 : StudyTemplate
	{
    public LevelLineCollection LevelLines = new LevelLineCollection();

		/// <summary>
		/// Copies references, not contents. Afterwards this template and other share the same
		/// Fields and Plots objects, so an edit through either shows in both.
		/// FormattingSpecification is a struct and is copied by value. Version is not copied.
		/// </summary>
		public void SetTo (StudyTemplate other)
		{
			this.Fields  = other.Fields;
			this.StudyCode = other.StudyCode;
			this.Plots = other.Plots;
			this.FormattingSpecification = other.FormattingSpecification;
			this.ShortName = other.ShortName;
			this.LongName = other.LongName;
			this.StudyPlacement = other.StudyPlacement;
      this.Guid = other.Guid;
		}

		public void SetTo(StudyTemplate2 other)
		{
			// Each layer's SetTo calls the next base overload and then copies its own fields. A
			// field added to a layer must be copied in that layer's SetTo.
			SetTo ((StudyTemplate)other);
			this.LevelLines = other.LevelLines;
		}
	} // StudyTemplate2

	[Serializable]
	public class StudyTemplate3 : StudyTemplate2
	{
		public string Displacement;	// used by both edit and run time

		public void SetTo(StudyTemplate3 other)
		{
			base.SetTo ((StudyTemplate2)other);
			this.Displacement = other.Displacement;
		}
	}

	[Serializable]
	public class StudyTemplate4 : StudyTemplate3
	{
		public BandCollection Bands = new BandCollection(); // Ordered stack of bands for band plots.

		public void SetTo(StudyTemplate4 other)
		{
			base.SetTo (other);
			this.Bands = other.Bands;
		}
	} // StudyTemplate4

	[Serializable]
	public class StudyTemplate5 : StudyTemplate4
	{
		public bool ExplicitInputsAllowed;

		public void SetTo(StudyTemplate5 other)
		{
			base.SetTo (other);
      ExplicitInputsAllowed = other.ExplicitInputsAllowed;
		}

	} // StudyTemplate5

	[Serializable]
	public class StudyTemplateCollection : MyCollectionBase
	{
    public StudyTemplateCollection()
    {
    }
    
    public StudyTemplateCollection(
      System.Runtime.Serialization.SerializationInfo info, 
      System.Runtime.Serialization.StreamingContext context) 
      : base (info, context)
    {}

    /// <summary>
    /// Accepts only StudyTemplate5, which keeps the casts in the indexers and configuration methods
    /// valid.
    /// </summary>
    public void Add (StudyTemplate5 t) 
    { 
        List.Add (t);
    }

    public StudyTemplate5 this [int index]
    {
      get{ return (StudyTemplate5) List[index]; }
    }

		// getting by GUID is linear but the list size should be small.
		public StudyTemplate5 this [Guid guid]
		{
			get
			{
				// The first template with that Guid wins, and null means none. Templates loaded
				// from XML keep Guid.Empty, so a lookup of Guid.Empty returns the first of them.
				foreach (StudyTemplate5 template in this.List)
				{
					if (template.Guid == guid)
					{
						return template;
					} // if
				} // foreach template
				return null;
			}
		}

		public bool ContainsGuid (Guid guid)
		{
			return this[guid] != null;
		}

		public void SortByName()
		{
			// Orders templates by ToString(), meaning LongName plus default arguments, using
			// culture-sensitive string comparison.
			this.InnerList.Sort (new ToStringComparer());
		}
		public Array ToArray (Type elementType)
		{
			return this.InnerList.ToArray (elementType);
		}

		public void Remove (StudyTemplate5 t)
		{
			// use Clear() if you need to remove all.
			List.Remove (t);
		}

    #region session configuration data

    // returns array of all configuration data 
    public StudyConfigurationData[] GetConfigurationData()
    {
      // create array list
      ArrayList al = new ArrayList();
      
      // iterate each study and create configuration data
      for (int i = 0; i < this.List.Count; i++)
      {
          // Templates with Guid.Empty could not be found again by ApplyConfigurationData, so they
          // are left out. The exported item holds the template's own Fields object, not a copy.
          StudyTemplate5 studyTemplate = (this.List[i] as StudyTemplate5);
          
          // skip if guid is empty
          if (studyTemplate.Guid.Equals(Guid.Empty))
              continue;

          // create configuration data
          StudyConfigurationData scd = new StudyConfigurationData(
              studyTemplate.Guid,
              studyTemplate.Fields);
          
          // add to array list
          al.Add(scd);
      }
            
      // return array (we have no field properties collection)
      StudyConfigurationData[] scda = (StudyConfigurationData[])al.ToArray(typeof(StudyConfigurationData));
      return scda;
    }

    // iterates thru all scd items and changes configuration for that study
		public void ApplyConfigurationData (StudyConfigurationData[] configurationData)
		{
      for (int i = 0; i < configurationData.Length; i++)
      {
        StudyConfigurationData scd = configurationData[i];

        // skip if guid is empty
        if (scd.Guid.Equals(Guid.Empty))
          continue;

        // find study template
        StudyTemplate5 studyTemplate = this[scd.Guid];

        // if the user had the study removed (on this machine, and not on the one that provided the configuration), we'll get a null here.
        if (studyTemplate != null)
        {
          // apply prop values only
          for (int j = 0; j < scd.Fields.Count; j++)
          {
            // Fields are matched by position, not by name. Incoming field j goes to local field j,
            // so both templates must list their fields in the same order and count.
            StudyTemplateField field = scd.Fields[j];
            studyTemplate.Fields[j].Value.InitFrom(field.Value);
          }
        } // if (studyTemplate != null)
      }
    }

    // returns array of all plot definition configuration data
    public StudyPlotDefinitionsConfigurationData[] GetPlotDefinitionsConfigurationData()
    {
      // create array list
      ArrayList al = new ArrayList();
      
      // iterate each study and create configuration data
      for (int i = 0; i < this.List.Count; i++)
      {
        // Unlike GetConfigurationData, no template is skipped here, including those with
        // Guid.Empty. Plots is handed over by reference.
        StudyTemplate studyTemplate = (this.List[i] as StudyTemplate);

        // create configuration data
        StudyPlotDefinitionsConfigurationData scd = 
          new StudyPlotDefinitionsConfigurationData (
              studyTemplate.Guid, 
              studyTemplate.Plots);
          
        // add to array list
        al.Add(scd);
      }
            
      // return array (we have no field properties collection)
      StudyPlotDefinitionsConfigurationData[] scda = 
        (StudyPlotDefinitionsConfigurationData[])al.ToArray (
        typeof(StudyPlotDefinitionsConfigurationData));
      return scda;
    }

    // iterates thru all scd items and changes configuration for that study
    public void ApplyPlotDefinitionsConfigurationData 
      (StudyPlotDefinitionsConfigurationData[] plotDefinitionsConfigurationData)
		{
      // iterate all templates to make sure all are set
      foreach (StudyPlotDefinitionsConfigurationData spdcd in plotDefinitionsConfigurationData)
      {
        // find study template
        StudyTemplate5 studyTemplate = this[spdcd.Guid];

        //to be sure, but if this happens, it's not a sync error, most probably the user removed or changed the study.
        if (studyTemplate != null)
        {
          // now iterate all plot defs
          foreach (PlotDefinition pd in studyTemplate.Plots)
          {
            // now iterate all plot definitions and apply values from config data to this one
            foreach (PlotDefinition pdConfig in spdcd.PlotDefinitions)
            {
              // Names match ignoring case in the invariant culture, and the break makes the first
              // matching entry win. Colour and plot type always copy. Pen style and width copy
              // only when both sides are LineLikePlotDefinition.
              if (pdConfig.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture) ==
                pd.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
              {
                pd.Color = pdConfig.Color;
                pd.PlotType = pdConfig.PlotType;

                // stop here if they're not lineLike
                if (!(pdConfig is LineLikePlotDefinition) || !(pd is LineLikePlotDefinition))
                  break;

                LineLikePlotDefinition pdConfigLineLike = (LineLikePlotDefinition)pdConfig;
                LineLikePlotDefinition pdLineLike = (LineLikePlotDefinition)pd;

                pdLineLike.PenDashStyle = pdConfigLineLike.PenDashStyle;
                pdLineLike.PenWidth = pdConfigLineLike.PenWidth;

                break;
              }
            }
          }
        } // if (studyTemplate != null)
      } // foreach
		}

    // returns array of all level lines definition configuration data
    public StudyLevelLinesConfigurationData[] GetLevelLineDefinitionsConfigurationData()
    {
      // create array list
      ArrayList al = new ArrayList();
      
      // iterate each study and create configuration data
      for (int i = 0; i < this.List.Count; i++)
      {
        // Exports every template, with its LevelLines passed by reference.
        StudyTemplate5 studyTemplate = (this.List[i] as StudyTemplate5);
          
        // create configuration data
        StudyLevelLinesConfigurationData scd = new StudyLevelLinesConfigurationData(
            studyTemplate.Guid, 
            studyTemplate.LevelLines);
          
        // add to array list
        al.Add(scd);
      }
            
      // return array (we have no field properties collection)
      StudyLevelLinesConfigurationData[] scda = 
        (StudyLevelLinesConfigurationData[])al.ToArray (
        typeof(StudyLevelLinesConfigurationData));
      return scda;
    }

    // returns array of all bands definition configuration data
    public StudyBandsConfigurationData[] GetBandsConfigurationData()
    {
      // iterate each study and create configuration data
			ArrayList al = new ArrayList();
      for (int i = 0; i < this.List.Count; i++)
      {
        // Exports every template, with its Bands passed by reference.
        StudyTemplate5 studyTemplate = (this.List[i] as StudyTemplate5);
          
        // create configuration data
        StudyBandsConfigurationData scd = new StudyBandsConfigurationData(
										studyTemplate.Guid, 
										studyTemplate.Bands);
          
        // add to array list
        al.Add(scd);
      }
            
      // return array (we have no field properties collection)
      StudyBandsConfigurationData[] scda = (StudyBandsConfigurationData[])al.ToArray(typeof(StudyBandsConfigurationData));
			return scda;
		}

    // iterates thru all scd items and changes configuration for that study
    public void ApplyLevelLineDefinitionsConfigurationData (StudyLevelLinesConfigurationData[] levelLineConfigurationData)
		{
      // iterate all templates to make sure all are set
      foreach (StudyLevelLinesConfigurationData sllcd in levelLineConfigurationData)
      {
        // find study template
        StudyTemplate5 studyTemplate = this[sllcd.Guid];

        //to be sure, but if this happens, it's not a sync error, most probably the user removed or changed the study.
        if (studyTemplate != null)
        {
          // now iterate all level lines
          foreach (LevelLine ll in studyTemplate.LevelLines)
          {
            // now iterate all level line definitions and apply values from config data to this one
            foreach (LevelLine llConfig in sllcd.LevelLineDefinitions)
            {
              // The first case-insensitive name match copies colour, value, dash style and width.
              // Name itself is left unchanged.
              if (llConfig.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture) ==
                ll.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
              {
                ll.Color = llConfig.Color;
                ll.Value = llConfig.Value;
                ll.DashStyle = llConfig.DashStyle;
                ll.Width = llConfig.Width;
                break;
              }
            }
          }
        } // if (studyTemplate != null)
      } // foreach
		}

		public void ApplyBandsConfigurationData (StudyBandsConfigurationData[] bandsConfigurationData)
		{
			// iterate all templates to make sure all are set
			foreach (StudyBandsConfigurationData sbcd in bandsConfigurationData)
			{
				// find study template
				StudyTemplate5 studyTemplate = this[sbcd.Guid];

				//to be sure, but if this happens, it's not a sync error, most probably the user removed or changed the study.
				if (studyTemplate != null)
				{
					// now iterate all bands
					foreach (Band band in studyTemplate.Bands)
					{
						// now iterate all band definitions and apply values from config data to this one
						foreach (Band bandConfig in sbcd.Bands)
						{
							// There is no break here, so every matching config band is applied in
							// turn. With duplicate names the last one's colour remains. Only the
							// colour copies.
							if (bandConfig.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture) ==
								band.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
							{
								band.Color = bandConfig.Color;
							}
						}
					}
				} // if (studyTemplate != null)
			} // foreach
		}

    #endregion

	} // StudyTemplateCollection

    /// <summary>
    /// Each holder keeps the collection it is given, so it shares that collection with the template
    /// it came from.
    /// </summary>
    [Serializable]
    public class StudyConfigurationData
    {
      public readonly Guid Guid;
      public readonly StudyTemplateFields Fields;

      public StudyConfigurationData(Guid guid, StudyTemplateFields fields)
      {
        Guid = guid;
        Fields = fields;
      }
    } // class StudyConfigurationData

    [Serializable]
    public class StudyPlotDefinitionsConfigurationData
    {
      public readonly Guid Guid;
      public readonly PlotDefinitionCollection PlotDefinitions;

      public StudyPlotDefinitionsConfigurationData(Guid guid, PlotDefinitionCollection plotDefinitions)
      {
        Guid = guid;
        PlotDefinitions = plotDefinitions;
      }
    } // class StudyPlotDefinitionsConfigurationData

    [Serializable]
    public class StudyLevelLinesConfigurationData
    {
      public readonly Guid Guid;
      public readonly LevelLineCollection LevelLineDefinitions;

      public StudyLevelLinesConfigurationData(Guid guid, LevelLineCollection levelLineDefinitions)
      {
        Guid = guid;
        LevelLineDefinitions = levelLineDefinitions;
      }
    } // class StudyLevelLinesConfigurationData

    [Serializable]
    public class StudyBandsConfigurationData
    {
      public readonly Guid Guid;
      public readonly BandCollection Bands;

      public StudyBandsConfigurationData(Guid guid, BandCollection bands)
      {
        Guid = guid;
        Bands = bands;
      }
    } // class StudyBandsConfigurationData

  /// <summary>
  /// Orders by the items' ToString() text, using culture-sensitive string.CompareTo.
  /// </summary>
  public class ToStringComparer : IComparer
  {
    #region IComparer Members

    public int Compare(object x, object y)
    {
      return x.ToString().CompareTo (y.ToString());
    }

    #endregion
  } // ToStringComparer

    public class SomeStudyTemplates
    {

        /// <summary>
        /// Moving average of one input. Period runs from 1 to 1439 with a default of 9. Values are
        /// formatted like the "Input" data source.
        /// </summary>
        public static StudyTemplate5 CreateMovingAverageTemplate()
        {
            StudyTemplate5 template = new StudyTemplate5();

            template.ShortName = "MA";
            template.LongName = "Moving Average";

            DataSourceAndFieldsProperty input = new DataSourceAndFieldsProperty();
            input.Name = "Input";
            input.Fields.Add(new FieldProperty("InputField", "Default"));
            template.Fields.Add(input);


            IntProperty period = new IntProperty();
            period.Name = "Period";
            period.DefaultValue = new IntValue(9);
            period.MinimumValue = 1;
            period.MaximumValue = 1439;
            template.Fields.Add(period);

            string code = "";

            code +=
                "double UndefinedToZero (double d) =\r\n" +
                "    if IsDefined (d) then d else 0\r\n\r\n";

            // CountDefined and SumDefined each keep a running total: the previous total, plus the
            // newest input, minus the input period bars back, with undefined values taken as 0. MA
            // therefore averages only the defined values. With period 3 and inputs 2, undefined,
            // 6, the sum is 8, the count is 2 and MA is 4.
            code +=
                "vector CountDefined (vector input, int period) =\r\n" +
                "    UndefinedToZero (this (1)) + ToInt (IsDefined (input (0))) - ToInt (IsDefined (input (period)))\r\n\r\n";

            code +=
                "vector SumDefined (vector input, int period) =\r\n" +
                "    UndefinedToZero (this (1)) + UndefinedToZero (input (0)) - UndefinedToZero (input (period))\r\n\r\n";

            code +=
                "vector MA (vector input, int period) =\r\n" +
                "    SumDefined (input, period) (0) / CountDefined (input, period) (0)\r\n\r\n";

            template.StudyCode = code;
            template.FormattingSpecification = new FormattingSpecification("Input");
            // The expression names the field "InputField" and the property "Period" declared
            // above. Renaming either means editing this string too.
            template.Plots.Add(new PlotDefinition("Plot1", "MA (InputField, Period)",
                PlotType.Line, System.Drawing.Color.Red));
            template.StudyPlacement = StudyPlacement.Overlay;
            return template;
        } // CreateMovingAverageTemplate

        public static StudyTemplate5 CreateTestTemplate()
        {
          StudyTemplate5 template = new StudyTemplate5();

          template.ShortName = "TST";
          template.LongName = "Test";

          DataSourceAndFieldsProperty input1 = new DataSourceAndFieldsProperty();
          input1.Name = "Input1";
          input1.Fields.Add(new FieldProperty("Field1", "Default"));
          input1.DefaultValue = new SymbolName("SP1!");
          template.Fields.Add(input1);

          DataSourceAndFieldsProperty input2 = new DataSourceAndFieldsProperty();
          input2.Name = "Input2";
          input2.Fields.Add(new FieldProperty("Field2", "Default"));
          input2.DefaultValue = new SymbolName("SPY");
          template.Fields.Add(input2);

          string code = "";

          // StudyCode stays empty. The plot expression uses only the two field names declared
          // above.
          template.StudyCode = code;
          template.FormattingSpecification = new FormattingSpecification("Input1");
          template.Plots.Add(new PlotDefinition("Plot1", "Field1(0) - Field2(0)",
              PlotType.Line, System.Drawing.Color.Red));
          return template;
        } // CreateTestTemplate
    } // SomeStudyTemplates
}
