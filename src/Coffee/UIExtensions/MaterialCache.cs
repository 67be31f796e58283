/*
 * Shares one Material per hash through a static, reference-counted list. Register finds an entry
 * by hash, or builds one through the callback, and counts each caller. Unregister lowers the count
 * and drops the entry at zero, so each Register needs a matching Unregister.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class MaterialCache
    {
        public ulong hash { get; private set; }
        public int referenceCount { get; private set; }
        public Texture texture { get; private set; }
        public Material material { get; private set; }
        /// <summary>
        /// Static and shared by every caller. Lookups are linear scans by hash.
        /// </summary>
        public static List<MaterialCache> materialCaches = new List<MaterialCache>();

        public static MaterialCache Register(ulong hash, Texture texture, System.Func<Material> onCreateMaterial)
        {
            MaterialCache cache = materialCaches.FirstOrDefault(x => x.hash == hash);
            if(cache != null)
            {
                // Unity's bool check fails for a destroyed material. Such an entry is thrown away
                // and rebuilt below instead of being counted.
                if (cache.material)
                    cache.referenceCount++;
                else
                {
                    materialCaches.Remove(cache);
                    cache = null;
                }
            }

            if(cache == null)
            {
                cache = new MaterialCache()
                {
                    hash = hash,
                    material = onCreateMaterial(),
                    referenceCount = 1
                };
                materialCaches.Add(cache);
            }
            return cache;
        }

        public static MaterialCache Register(ulong hash, System.Func<Material> onCreateMaterial)
        {
            MaterialCache cache = materialCaches.FirstOrDefault(x => x.hash == hash);
            if (cache != null)
            {
                // Unlike the texture overload, this counts the existing entry without checking
                // whether its material still exists.
                cache.referenceCount++;
            }

            if (cache == null)
            {
                cache = new MaterialCache()
                {
                    hash = hash,
                    material = onCreateMaterial(),
                    referenceCount = 1
                };
                materialCaches.Add(cache);
            }
            return cache;
        }

        public static void Unregister(MaterialCache cache)
        {
            if(cache == null) return;
            cache.referenceCount--;
            // At zero the entry leaves the list and drops its material reference, so a later
            // Register with the same hash builds a new one.
            if(cache.referenceCount <= 0)
            {
                materialCaches.Remove(cache);
                cache.material = null;
            }
        }
    }
}
