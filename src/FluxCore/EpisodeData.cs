/*
 * Serializable record of one episode: its id, area id, name and the exchanges granted as rewards.
 */
using System;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using UnityEngine;

namespace FluxCore
{
    [Serializable]
    public class EpisodeData
    {
        public int id;
        public int areaId;
        public string name;
        public List<ExchangeData> rewards;
    }
}
