/*
 * Asset holding the episode list. Lookup returns the first episode with the given id, or null if
 * none matches. Its serialization callbacks do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FluxCore
{
    public class EpisodeDataCollection : ScriptableObject,ISerializationCallbackReceiver
    {
        public List<EpisodeData> episodeList = new List<EpisodeData>();
        public EpisodeData GetEpisodeById(int id)
        {
            return episodeList.FirstOrDefault(ad => ad.id ==  id);
        }

        public void OnAfterDeserialize()
        {
            
        }

        public void OnBeforeSerialize()
        {
            
        }
    }
}
