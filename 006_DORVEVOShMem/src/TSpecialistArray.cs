namespace DORVEVO.ShMem {

} // namespace
