namespace CU.ShMem {

} // namespace
