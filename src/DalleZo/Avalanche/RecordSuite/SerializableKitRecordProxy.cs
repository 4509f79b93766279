using DalleZo.Utility;

using CommonUtility;

using DalleZo.Avalanche.KitSupport;

namespace DalleZo.Avalanche.RecordSuite
{
}
