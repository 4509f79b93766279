/*
 * Stores masters that each own a consecutive run of details, using flat arrays, and maps between
 * three index spaces: master, detail and leg, where each detail spans LegsPerDetail consecutive
 * legs. MasterEnds holds, for each master, the exclusive leg index where its details end, so
 * master i covers legs from MasterEnds[i-1] (0 for the first) up to MasterEnds[i]. Details can
 * only be appended after a master, and each append moves the last master's end to the detail count
 * times LegsPerDetail. The extension methods derive counts, ranges and per-leg lookups from these
 * arrays, and can present masters or details repeated once per leg.
 */
namespace CU.Core
{
	public static class CoreMasterDetailExt
	{
		public static int MasterCount( this ICoreMasterDetailView src )
		{
			return src.ObjMasters.Count;
		}

		public static int DetailCount( this ICoreMasterDetailView src )
		{
			return src.ObjDetails.Count;
		}

		/// <summary>
		/// Example: 4 details with 2 legs each give 8 legs.
		/// </summary>
		public static int LegCount( this ICoreMasterDetailView src )
		{
			return src.DetailCount() * src.LegsPerDetail;
		}

		public static int GetMasterBeginLegIndex( this ICoreMasterDetailView src, int masterIndex )
		{
			// Master 0 begins at leg 0; every other master begins at the previous master's end.
			// Example: with MasterEnds [4,4,10], master 1 spans 4..4 (no details) and master 2
			// spans 4..10.
			return masterIndex > 0 ? src.MasterEnds.GetAt( masterIndex - 1 ) : masterIndex;
		}

		public static int GetMasterEndLegIndex( this ICoreMasterDetailView src, int masterIndex )
		{
			return src.MasterEnds.GetAt( masterIndex );
		}

		public static int GetMasterLegCount( this ICoreMasterDetailView src, int masterIndex )
		{
			int beginLegIndex = src.GetMasterBeginLegIndex( masterIndex );
			return src.GetMasterEndLegIndex( masterIndex ) - beginLegIndex;
		}

		public static int GetMasterDetailCount( this ICoreMasterDetailView src, int masterIndex )
		{
			// Uses integer division. The result is exact while the ends are multiples of
			// LegsPerDetail, which the append methods keep.
			return src.GetMasterLegCount( masterIndex ) / src.LegsPerDetail;
		}

		public static int GetMasterIndex( this ICoreMasterDetailView src, int legIndex )
		{
			// The sorted search relies on MasterEnds being non-decreasing, which holds because
			// each end is set from the growing detail count.
			return src.MasterEnds.SortedIndexOf( legIndex, ECoreCompare.GT );
		}

		public static TMaster GetMaster<TMaster>( this ICoreMasterDetailView<TMaster> src, int legIndex )
		{
			int masterIndex = src.GetMasterIndex( legIndex );
			return src.Masters.GetAt( masterIndex );
		}

		/// <summary>
		/// Returns the master only on the first leg of its range and notFirst on every other leg,
		/// so a per-leg listing shows each master once.
		/// </summary>
		public static TMaster GetMaster_FirstOnly<TMaster>( this ICoreMasterDetailView<TMaster> src, int legIndex, TMaster notFirst = default( TMaster ) )
		{
			int masterIndex = src.GetMasterIndex( legIndex );
			return src.GetMasterBeginLegIndex( masterIndex ) == legIndex ? src.Masters.GetAt( masterIndex ) : notFirst;
		}

		public static ICoreArrayViewT<TMaster> GetMasterLegs<TMaster>( this ICoreMasterDetailView<TMaster> src )
		{
			// Each index of the constructed view is a leg index, which is passed to GetMaster.
			return CoreArrayView.Construct( src.LegCount(), index => src.GetMaster( index ) );
		}

		public static ICoreArrayViewT<TMaster> GetMasterLegs_FirstOnly<TMaster>( this ICoreMasterDetailView<TMaster> src, TMaster notFirst = default( TMaster ) )
		{
			return CoreArrayView.Construct( src.LegCount(), index => src.GetMaster_FirstOnly( index, notFirst ) );
		}

		public static int GetDetailIndex( this ICoreMasterDetailView src, int legIndex )
		{
			// Example: with 3 legs per detail, leg 7 belongs to detail 2, which spans legs 6..9.
			return legIndex / src.LegsPerDetail;
		}

		public static int GetDetailBeginLegIndex( this ICoreMasterDetailView src, int detailIndex )
		{
			return detailIndex * src.LegsPerDetail;
		}

		public static int GetDetailEndLegIndex( this ICoreMasterDetailView src, int detailIndex )
		{
			return (detailIndex + 1) * src.LegsPerDetail;
		}

		public static TDetail GetDetail<TMaster, TDetail>( this ICoreMasterDetailView<TMaster, TDetail> src, int legIndex )
		{
			int detailIndex = src.GetDetailIndex( legIndex );
			return src.Details.GetAt( detailIndex );
		}

		public static TDetail GetDetail_FirstOnly<TMaster, TDetail>( this ICoreMasterDetailView<TMaster, TDetail> src, int legIndex, TDetail notFirst = default( TDetail ) )
		{
			int detailIndex = src.GetDetailIndex( legIndex );
			return src.GetDetailBeginLegIndex( detailIndex ) == legIndex ? src.Details.GetAt( detailIndex ) : notFirst;
		}

		public static ICoreArrayViewT<TDetail> GetDetailLegs<TMaster, TDetail>( this ICoreMasterDetailView<TMaster, TDetail> src )
		{
			return CoreArrayView.Construct( src.LegCount(), index => src.GetDetail( index ) );
		}

		public static ICoreArrayViewT<TDetail> GetDetailLegs_FirstOnly<TMaster, TDetail>( this ICoreMasterDetailView<TMaster, TDetail> src, TDetail notFirst = default( TDetail ) )
		{
			return CoreArrayView.Construct( src.LegCount(), index => src.GetDetail_FirstOnly( index, notFirst ) );
		}

		public static ICoreArrayViewT<TDetail> GetDetails<TMaster, TDetail>( this ICoreMasterDetailView<TMaster, TDetail> src, int masterIndex )
		{
			// if consistent, the master should correspond to the multiple of the detail length,
			// bu we still need to find the correct detail indices:
			int beginLegIndex = src.GetMasterBeginLegIndex( masterIndex );
			int endLegIndex = src.GetMasterEndLegIndex( masterIndex );
			int beginDetailIndex = src.GetDetailIndex( beginLegIndex );
			// Example: with 2 legs per detail and MasterEnds [4,10], master 1 spans legs 4..10, so
			// its details start at index 2 and number 3.
			int detailCount = src.GetDetailIndex( endLegIndex ) - beginDetailIndex;

			return src.Details.Mid( beginDetailIndex, detailCount );
		}
	}

	public class CoreMasterDetail<TMaster, TDetail> : ICoreMasterDetail<TMaster, TDetail>
	{
		/// <summary>
		/// Fixed at construction. The default of 1 makes leg and detail indexes coincide.
		/// </summary>
		int myLegsPerDetail;
		CoreArray<TMaster> myMasters = new CoreArray<TMaster>();
		CoreArray<TDetail> myDetails = new CoreArray<TDetail>();
		CoreArray<int> myMasterEnds = new CoreArray<int>();

		public CoreMasterDetail( int legsPerDetail = 1 )
		{
			myLegsPerDetail = legsPerDetail;
		}

		public CoreMasterDetail( int legsPerDetail, ICoreArrayViewT<TMaster> masters, ICoreArrayViewT<ICoreArrayViewT<TDetail>> details )
		{
			myLegsPerDetail = legsPerDetail;
			// Masters and detail lists are paired by index, so details needs at least
			// masters.Count entries.
			Append( masters, details );
		}

		public CoreMasterDetail( ICoreMasterDetailView<TMaster, TDetail> view )
		{
			myLegsPerDetail = view.LegsPerDetail;
			// Copies the view by re-appending each master together with its own detail slice.
			Append( view );
		}

		public int LegsPerDetail => myLegsPerDetail;

		public void Clear()
		{
			myMasters.Clear();
			myDetails.Clear();
			myMasterEnds.Clear();
		}

		public void AppendMaster( TMaster master )
		{
			myMasters.Append( master );
			// A new master starts with an end equal to the current detail end, which is overwritten
			// once details are added. A master given no details keeps the previous master's end.
			myMasterEnds.Append( myDetails.Count * LegsPerDetail );
		}

		public void AppendObjMaster( object objMaster )
		{
			if( objMaster is TMaster master )
			{
				AppendMaster( master );
			}
			else
			{
				DebugUtil.Failed( "Invalid cast" );
			}
		}

		public void AppendDetail( TDetail detail )
		{
			// With no master yet, the detail is refused and reported, and nothing changes.
			if( myMasters.IsEmpty() )
			{
				DebugUtil.Failed( "No header defined" );
				return;
			}

			myDetails.Append( detail );
			int detailsEndLegIndex = myDetails.Count * LegsPerDetail;
			// Only the last master's end moves, so details always attach to the most recent
			// master. Example: with 2 legs per detail and 3 details in total, the end becomes 6.
			myMasterEnds.SetAt( myMasterEnds.Count - 1,  detailsEndLegIndex );
		}

		public void AppendObjDetail( object objDetail )
		{
			if( objDetail is TDetail detail )
			{
				AppendDetail( detail );
			}
			else
			{
				DebugUtil.Failed( "Invalid cast" );
			}
		}

		public void AppendDetails( ICoreArrayViewT<TDetail> details )
		{
			if( myMasters.IsEmpty() )
			{
				DebugUtil.Failed( "No header defined" );
				return;
			}

			// Appends the whole list, then sets the last master's end once from the new detail
			// count.
			myDetails.AppendList( details );
			int detailsEndLegIndex = myDetails.Count * LegsPerDetail;
			myMasterEnds.SetAt( myMasterEnds.Count - 1, detailsEndLegIndex );
		}

		public void Append( TMaster master, ICoreArrayViewT<TDetail> details )
		{
			AppendMaster( master );
			AppendDetails( details );
		}

		public void Append( ICoreArrayViewT<TMaster> masters, ICoreArrayViewT<ICoreArrayViewT<TDetail>> details )
		{
			for( int i = 0; i < masters.Count; i++ )
			{
				AppendMaster( masters.GetAt( i ) );
				AppendDetails( details.GetAt( i ) );
			}
		}

		public void Append( ICoreMasterDetailView<TMaster, TDetail> view )
		{
			for( int i = 0; i < view.Masters.Count; i++ )
			{
				var master = view.Masters.GetAt( i );
				var details = view.GetDetails( i );
				Append( master, details );
			}
		}

		public ICoreArrayViewT<TMaster> Masters => myMasters;

		/// <summary>
		/// The typed and untyped views expose the same underlying array.
		/// </summary>
		public ICoreArrayView ObjMasters => myMasters;

		public ICoreArrayViewT<TDetail> Details => myDetails;

		public ICoreArrayView ObjDetails => myDetails;

		public ICoreArrayViewT<int> MasterEnds => myMasterEnds;
	}
}
