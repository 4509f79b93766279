using System;
using System.Collections.Generic;
using CommonUtility;

namespace ValraTix
{
    public class ZEAliasSaverLoader
    {
        /// <summary>
        /// Invisible aliases are never saved. A plain alias writes no "aliastype" key, and Load
        /// relies on that missing key to build a base PrileZa.
        /// </summary>
        public static void Save(PrileZa prileZa, Dictionary<string, string> properties, string prefix)
        {
            if (prileZa is GarnoTo)
            {
                return;
            }            
            if (prileZa is ZECurveAlias)
            {
                properties[prefix + "aliastype"] = "curve";                
            } else if (prileZa is ZEAttributeBasedAlias)
            {
                properties[prefix + "aliastype"] = "attributebased";                
            } 
            
            prileZa.Save(properties, prefix);
        }

        public static PrileZa Load(Dictionary<string, string> properties, string prefix)
        {
            PrileZa prileZa;

            if (properties.ContainsKey(prefix + "aliastype"))
            {
                String type = properties.SafeGetString(prefix + "aliastype", null);
                if ("attributebased".Equals(type))
                {
                    // Built with no kit. The loaded alias has no kit until a caller supplies one.
                    prileZa = new ZEAttributeBasedAlias((JalriVia)null);
                } else if ("curve".Equals(type))
                {
                    prileZa = new ZECurveAlias((JalriVia)null);
                } else
                {
                    // An unknown "aliastype" value stops the load instead of falling back to a
                    // plain alias.
                    throw new Exception("ZEAliasSaverLoader.load() - No applicable ZE alias type!");
                }
            } else
            {
                prileZa = new PrileZa((JalriVia)null);
            }
            prileZa.Load(properties, prefix);
            return prileZa;
        }

        /// <summary>
        /// Copies keep their concrete type. Any other subclass, including invisible aliases, is
        /// copied as a base PrileZa.
        /// </summary>
        public static PrileZa Copy(PrileZa prileZa)
        {
            if (prileZa is ZECurveAlias)
            {
                return new ZECurveAlias((ZECurveAlias)prileZa);
                
            } else if (prileZa is ZEAttributeBasedAlias)
            {
                return new ZEAttributeBasedAlias((ZEAttributeBasedAlias) prileZa);                
            }

            return new PrileZa(prileZa);
        }
    }
}
