/*
 * Holds one process-wide flag, whether the last field should be cleared, in an eagerly created
 * singleton; assigning Properties reads it from the clearlast key, defaulting to false.
 */
namespace com.dallezo.jmaf.tuple
{
	using SortedDictionary = System.Collections.Generic.SortedDictionary<object, object>;
	using LDSProperties = CommonUtility.JavaPropertiesExtensions;
	
	public class ClearDownManager
	{
		virtual public System.Collections.Generic.Dictionary<string, string> Properties
		{
			// Reading returns a new empty dictionary each time, not the values that were assigned.
			get
			{
				return new System.Collections.Generic.Dictionary<string, string>();
			}
			set
			{
				myShouldIClearLastField = CommonUtility.JavaPropertiesExtensions.SafeGetBool(value, "clearlast", false);
			}
			
		}
		public static ClearDownManager Instance => ourInstance;

        
		
		private static readonly ClearDownManager ourInstance = new ClearDownManager();

		private bool myShouldIClearLastField;
		
		private ClearDownManager()
		{
		}
		
		public virtual bool ShouldIClearLastField()
		{
			return myShouldIClearLastField;
		}
	}
}
