/*
 * A serializable catalogue of level entries, with an update time and a version code.
 */
using System.Collections.Generic;
using System;

namespace Match3
{
    [Serializable]
    public class LevelInfoCollection
    {
        public long updateTime;
        public int versionCode;
        public List<LevelInfo> levelInfos = new List<LevelInfo>();
    }
}
