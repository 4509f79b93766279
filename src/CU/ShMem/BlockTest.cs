/*
 * Fills a TFlatArray<int> with 0x100000 (1,048,576) sequential ints and checks that each index
 * reads back its own value, stopping at the first mismatch.
 */
namespace CU.ShMem
{
public class BlockTest
{
//ptr ============

	static void testPtr()
	{
	}
	
//builder =========
	static bool testBuilder()
	{
		var b = new TFlatArray<int>();
		
		int count = 0x100000;
		
		for(int i=0; i<count; i++) {b.Append(i);}
		
		bool ok = true;
		
		for(int i=0; i<count; i++) {if(i != b[(uint)i]) {ok = false; break;} }

		return ok;
	}
	
//convert =========
	static void testConvert()
	{
	}
	
//======================
	public static void Execute()
	{
		testPtr();
		testBuilder();
		testConvert();
	}

}

}
