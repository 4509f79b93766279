/*
 * Runs two checks of TX. The first writes a record and compares its values with a view over its
 * handle; the second builds a ten-item list and checks each item's view.
 */
namespace DORLABEX.Base
{
    using System;
    using CU.ShMem;

    public class TXTest
    {
        static void test1()
        {
            var x = new TX();
            
            x.D0.Value = "abc";
            x.D1.Value = true;
            x.D2.Value = 3;
            x.D3.Value = 5.67;
            x.D4.Value = null;
            x.D5.Value = TXEnum.X2;

            // GetHandle(true) is called through the TFlatParent<IFlatObject> base type, and the
            // handle it returns backs the view.
            var xF = ((TFlatParent<IFlatObject>)x).GetHandle(true);
            var xV = new TXView(xF);

            // Only D0 and D1 are compared; the other fields are set but not checked.
            var b1 = x.D0.Value == xV.D0.Value;
            var b2 = x.D1.Value == xV.D1.Value;

            var b = b1 && b2;

            Console.WriteLine(String.Format("TXTest status: {0}", b));
        }

        static bool test2()
        {
            var fa = new TFlatList<TX, TXView>();
            for (int i = 0; i < 10; ++i)
            {
                var x = new TX();
                x.D0.Value = "abc";
                // Even values of i set D1 true, so items 0, 2, 4, 6 and 8 are flagged. The
                // read-back loop checks only D0 and D2.
                x.D1.Value = i % 2 == 0;
                x.D2.Value = i;
                fa.Append(x);
            }

            var faV = fa.GetView();

            bool result = true;

            for (int i = 0; i < 10; ++i)
            {
                TXView el = faV.GetViewAt((uint)i);
                if (!el.D0.IsEqual("abc"))
                {
                    result = false;
                }
                if (el.D2.Value != i)
                {
                    result = false;
                }
            }

            if (faV.Count != 10)
                result = false;

            return result;
        }

        public static void Execute()
        {
            test1();
            test2();
        }
    }
}
