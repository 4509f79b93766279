/*
 * Records how often and how recently favourite items were used, and returns them ordered by use
 * count or by timestamp. Items are read from XML child elements; an item read there is added only
 * if no item with the same text and a matching name is already held. GetTopFavorites and
 * GetTopHistory re-sort the stored list in place before building their result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WeldeFen
{
    public class FavoritesStatistics
    {
        public struct FavStatItem
        {
            public string name { get; set; }
            public string text { get; set; }
            public int count { get; set; }
            public double timeStamp { get; set; }
        }
        private List<FavStatItem> FavoritesStatList { get; set; }
        private int maxFavouriteStatiticsCount = 200;
        public enum ESortFavorites
        {
            eByFrequency,
            eByHistory
        }

        public FavoritesStatistics()
        {
            FavoritesStatList = new List<FavStatItem>();
        }
        
        public void SetAllFavorites(List<FavStatItem> favs)
        {
            // The caller's list is stored as given, so later changes through either reference are
            // seen by both.
            FavoritesStatList = favs;
        }
        public List<String> GetAllText()
        {
            return FavoritesStatList.Select(x => { return x.text; }).ToList();
        }
        /// <summary>
        /// Both sorts are descending, most used or most recent first; any other sort value returns
        /// an empty list.
        /// </summary>
        public List<FavStatItem> GetAllFavorites(ESortFavorites sortType)
        {
            List<FavStatItem> favlist = new List<FavStatItem>();
            switch (sortType)
            {
                case ESortFavorites.eByFrequency:
                    favlist = FavoritesStatList.OrderByDescending(x => { return x.count; }).ToList();
                    break;
                case ESortFavorites.eByHistory:
                    favlist = FavoritesStatList.OrderByDescending(x => { return x.timeStamp; }).ToList();
                    break;
                default:
                    break;
            }
            return favlist;
        }
        /// <summary>
        /// Sorts the stored list by count, highest first, and keeps that order for later calls. It
        /// then takes at most the first 1000 items and adds them in reverse, so the result runs
        /// from least to most used: counts 9, 5 and 2 come back as 2, 5, 9.
        /// </summary>
        public List<FavStatItem> GetTopFavorites()
        {
            List<FavStatItem> favlist = new List<FavStatItem>();
            FavoritesStatList = FavoritesStatList.OrderByDescending(x => { return x.count; }).ToList();
            if (FavoritesStatList.Count > 0)
            {
                int top = Math.Min(FavoritesStatList.Count, 1000);
                for (int i = top; i > 0; i--)
                {
                    favlist.Add(FavoritesStatList[i - 1]);
                }
            }
            return favlist;
        }

        /// <summary>
        /// Works like GetTopFavorites but by timestamp, so the result runs from oldest to newest
        /// among the 1000 most recent.
        /// </summary>
        public List<FavStatItem> GetTopHistory()
        {
            List<FavStatItem> favlist = new List<FavStatItem>();
            FavoritesStatList = FavoritesStatList.OrderByDescending(x => { return x.timeStamp; }).ToList();
            if (FavoritesStatList.Count > 0)
            {
                int top = Math.Min(FavoritesStatList.Count, 1000);
                for (int i = top; i > 0; i--)
                {
                    favlist.Add(FavoritesStatList[i - 1]);
                }
            }
            return favlist;
        }
        public void Deserialize(XElement categoryElement, ESidebarType sidebarType)
        {
            foreach (XElement element in categoryElement.Elements())
            {
                XElement text = element.Element("Text");
                XElement name = element.Element("Name");
                XAttribute count = element.Attribute("Count");
                XAttribute timeStamp = element.Attribute("Timestamp");

                // For the formulas sidebar, the first element without a Name ends the whole read;
                // items added before it are kept.
                if (sidebarType == ESidebarType.eFormulasSidebarType && name == null)
                    return;

                // Elements missing Text or Count are skipped.
                if (text != null && count != null)
                {
                    FavStatItem fsi = new FavStatItem();

                    int iCount = 0;
                    // A count that does not parse leaves the item's count at 0.
                    if (int.TryParse(element.Attribute("Count").Value, out iCount))
                        fsi.count = iCount;

                    if (name != null && !name.IsEmpty)
                        fsi.name = ((string)name).Trim();

                    fsi.text = ((string)text).Trim();

                    if (timeStamp != null)
                    {
                        // A timestamp that is missing or does not parse leaves timeStamp at 0.
                        double temp = -1;
                        if (double.TryParse(timeStamp.Value, out temp))
                        {
                            fsi.timeStamp = temp;
                        }
                    }
                    // An item counts as a duplicate when its text matches and the stored item's
                    // name is null or equal. The first one read wins: with stored ("x", null), any
                    // later "x" is dropped whatever its name.
                    var existingFavourites = FavoritesStatList.Where(item => item.text == fsi.text && (item.name == null || item.name == fsi.name));
                    if (existingFavourites.Count() < 1)
                    {
                        FavoritesStatList.Add(fsi);
                    }
                }
            }
        }
    }
}
