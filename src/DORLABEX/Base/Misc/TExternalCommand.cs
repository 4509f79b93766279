/*
 * Declares the external command service and its provider link base. The client sends an int
 * request, and TFlatNullView is both of its other view types. Its constructor passes a callback
 * named onCommand into the base slot where the other services here pass onInfo. The link base
 * registers under a fixed link name.
 */
using System;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.Misc
{
	public class ExternalCommandSvc : NodeSvcTT<ExternalCommandSvc, TScalar<int>, TScalarView<int>, TFlatNullView, TFlatNullView>
	{
		#region static
		public static readonly TSvcType SvcType = new TSvcType((ushort)ESvcTypeID.ExternalCommand);

		public ExternalCommandSvc() : base(SvcType) { }
		public ExternalCommandSvc(TScalar<int> rq, Action<ExternalCommandSvc> onChanged = null, Action<ExternalCommandSvc> onCommand = null)
		: base(SvcType, rq, onChanged, onCommand) { }
		#endregion
	} // ExternalCommandSvc

	/// <summary>
	/// provider link base
	/// </summary>
	public class ExternalCommandSvcLinkBase : TProviderLinkBase<TScalarView<int>, TFlatNull, TFlatNull>
	{
		#region SvcLink factory
		/// <summary>
		/// Handed to the base constructor as this link's name.
		/// </summary>
		public const string SvcLinkName = "ExternalCommandSvcLink";
		#endregion

		#region construction		
		protected ExternalCommandSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
		#endregion
	}//ExternalCommandSvcLink	
}//DORLABEX.Base.Misc
