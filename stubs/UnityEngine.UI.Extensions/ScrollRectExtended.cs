// Stand-in for the car-shop carousel scroller ScrollRectExtended (no scrolling: selecting a child centres it at once).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class ScrollRectExtended : UIBehaviour
    {
        public event Action<RectTransform> _onCentralAnchorSwitched;

        // Centres target and reports it as the new central item.
        public void Select(RectTransform target, bool immediately)
        {
            if (_onCentralAnchorSwitched != null)
            {
                _onCentralAnchorSwitched(target);
            }
        }
    }
}
