using System;
using System.Collections;

#if true

namespace DalleZo.Utility.Serialization
{

#region Test structure..

	[Serializable]
	public struct SContainerSerializationTest
	{
		[SerializeAsIList]
		public ArrayList		List;

		[SerializeAsIDictionary]
		public Hashtable	Dict;

		
		private SContainerSerializationTest(bool dummy)
		{
			this.List = new ArrayList();

			ArrayList l = List;
			l.Add(2);
			l.Add(3);
			l.Add(4);


			this.Dict = new Hashtable();
			this.Dict.Add(2, "2");
			this.Dict.Add(3, "3");
			this.Dict.Add(4, "4");

		}

		public static SContainerSerializationTest Get()
		{
			SContainerSerializationTest tst = new SContainerSerializationTest(true);
				
			return tst;
		}

		public static void Execute()
		{
			SContainerSerializationTest t1 = Get();
			HierarchicalXmlFormatter fmt = new HierarchicalXmlFormatter();

			fmt.BeginWrite();
			fmt.Serialize(t1);
			fmt.EndWrite();

			// now read...
			fmt.BeginRead();
			SContainerSerializationTest t2 = (SContainerSerializationTest)fmt.Deserialize();
			fmt.EndRead();

		}

	}


#endregion

}

#endif
