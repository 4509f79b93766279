namespace DORVEVO.ShMem
{
    public struct FlatNullableT<T>
    {
        private unsafe delegate bool DIsNull(void* vPtr);
    }
}
