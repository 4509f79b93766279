namespace CU.Core {

}
