/*
 * Factory callback that creates and returns a new INodeProvider.
 */
namespace CU.ShMem
{
    public delegate INodeProvider DConstructNodeProvider();
}
