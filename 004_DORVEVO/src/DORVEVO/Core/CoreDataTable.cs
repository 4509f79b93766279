namespace DORVEVO.Core {

}
