/*
 * Exposes an indexed collection whose elements read as wrapped values or plain objects.
 */
using CU;
namespace DORLABEX.Core;
public interface IDLVarArray_bak
{
    int Count { get; }
    IDLValue_bak GetValueAt(int index);
   
    IDLValue_bak[] GetValues();//脚本变量

    object GetObjValueAt(int index);//c#变量
    object[] GetObjValues();
}
