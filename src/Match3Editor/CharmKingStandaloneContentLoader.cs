/*
 * Content loader that returns the list of objects assigned to it as its contents.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Editor
{
    public class CharmKingStandaloneContentLoader : ContentLoaderMonoBehaviour
    {
        public List<GameObject> contents;

        public override List<GameObject> GetContents()
        {
            return contents;
        }
        
    }
}
