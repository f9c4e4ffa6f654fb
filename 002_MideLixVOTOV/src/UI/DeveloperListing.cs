/*
 * Pairs a Pawn asset with a list of UI Images for a developer entry.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using MideLix.VOTOV.Data;

namespace MideLix.VOTOV.UI
{
    [System.Serializable]
    public struct DeveloperListing
    {
        public Pawn developer;
        public List<Image> images;
    }
}
