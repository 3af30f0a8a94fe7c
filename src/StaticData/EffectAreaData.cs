/*
 * Loads effect areas from CSV. A row with a non-empty id starts a new area, and every row,
 * including that one, appends one parsed pattern to the current area. Levels therefore follow row
 * order rather than the level column. ParseReverseData does the same after swapping L and R in
 * each pattern, which gives the left-right mirror, and the indexer takes 1-based levels.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace StaticData
{
    public class EffectAreaData
    {
        public readonly string id;
        public readonly List<EffectAreaNode> levelDatas = new List<EffectAreaNode>(7);

        public EffectAreaData(string id)
        {
            this.id = id;
        }

        public int maxLevel
        {
            get { return levelDatas.Count; }
        }

        public EffectAreaNode this[int level]
        {
            get
            {
                // Out-of-range levels clamp to the ends: with three levels, level 0 gives index 0
                // and level 5 gives index 2. With no levels, any lookup throws.
                var index = Mathf.Clamp(level, 1, levelDatas.Count) - 1;
                return levelDatas[index];
            }
        }

        public static List<EffectAreaData> ParseData(string fileName)
        {
            var parser = CsvUtil.CreateParser(fileName);

            var areaDatas = new List<EffectAreaData>(4);
            EffectAreaData areaData = null;
            while (parser.HasNextRow())
            {
                var j = 0;
                var row = parser.NextRow();


                var id = row.GetString(j++);
                // The first row must carry an id, since areaData stays null until one appears.
                if (string.IsNullOrEmpty(id) == false)
                {
                    areaData = new EffectAreaData(id);
                    areaDatas.Add(areaData);
                }

                j = 1;

                var level = row.GetInt(j++);
                var e = row.GetString(j++);

                EffectAreaNode node = EffectAreaParser.Parse(e);
                areaData.levelDatas.Add(node);
            }

            return areaDatas;
        }

        public static List<EffectAreaData> ParseReverseData(string fileName)
        {
            var parser = CsvUtil.CreateParser(fileName);

            var areaDatas = new List<EffectAreaData>(4);
            EffectAreaData areaData = null;

            var sb = new StringBuilder();
            while (parser.HasNextRow())
            {
                var j = 0;
                var row = parser.NextRow();


                var id = row.GetString(j++);
                if (string.IsNullOrEmpty(id) == false)
                {
                    areaData = new EffectAreaData(id);
                    areaDatas.Add(areaData);
                }

                j = 1;

                var level = row.GetInt(j++);
                var e = row.GetString(j++);

                // The builder is reused, so it is cleared for each row.
                sb.Length = 0;
                // Only L and R are swapped, so "LU(H2)" becomes "RU(H2)", while U, D, V, H and C
                // stay as written.
                foreach (var c in e)
                {
                    switch (c)
                    {
                        case 'L':
                            sb.Append('R');
                            break;
                        case 'R':
                            sb.Append('L');
                            break;
                        default:
                            sb.Append(c);
                            break;
                    }
                }
                EffectAreaNode node = EffectAreaParser.Parse(sb.ToString());
                areaData.levelDatas.Add(node);
            }

            return areaDatas;
        }
    }
}
