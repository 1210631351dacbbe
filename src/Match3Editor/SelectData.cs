/*
 * Holds one selection entry: board index, tile and game type.
 */
using UnityEngine;

namespace Match3Editor
{
    public class SelectData
    {
        public int boardIndex;
        public Tile tileData;
        public GameType type;

        public SelectData()
        {
        }
    }
}
