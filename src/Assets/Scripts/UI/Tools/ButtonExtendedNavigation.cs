/*
 * A Button whose four directional lookups first try a per-direction list of preferred targets,
 * then either stop or fall back to Unity's automatic navigation. Each override scans its list in
 * order and returns the first entry that exists and is active in the hierarchy. When none
 * qualifies, UseDefaultSelectable chooses between returning null, which means no movement, and the
 * base lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonExtendedNavigation : Button
{

    public List<Selectable> selectableUpCandidates;
    public List<Selectable> selectableDownCandidates;
    public List<Selectable> selectableLeftCandidates;
    public List<Selectable> selectableRightCandidates;
    /// <summary>
    /// When false, an empty or fully inactive candidate list blocks navigation in that direction
    /// instead of falling back to the base search.
    /// </summary>
    public bool UseDefaultSelectable = true;

    public override Selectable FindSelectableOnRight()
    {
        foreach(Selectable candidate in selectableRightCandidates)
        {
            // Unity's null check also skips destroyed candidates; a list of destroyed, inactive
            // and active entries returns the third one.
            if(candidate && candidate.gameObject.activeInHierarchy)
            {
                return candidate;
            }
        }
        if(!UseDefaultSelectable)
        {
            return null;
        }
        return base.FindSelectableOnRight();
    }
        public override Selectable FindSelectableOnLeft()
    {
        foreach(Selectable candidate in selectableLeftCandidates)
        {
            if(candidate && candidate.gameObject.activeInHierarchy)
            {
                return candidate;
            }
        }
        if(!UseDefaultSelectable)
        {
            return null;
        }
         return base.FindSelectableOnLeft();
    }
    
    public override Selectable FindSelectableOnDown()
    {
        foreach(Selectable candidate in selectableDownCandidates)
        {
            if(candidate && candidate.gameObject.activeInHierarchy)
            {
                return candidate;
            }
        }
        if(!UseDefaultSelectable)
        {
            return null;
        }
        return base.FindSelectableOnDown();
    }
    public override Selectable FindSelectableOnUp()
    {
        foreach(Selectable candidate in selectableUpCandidates)
        {
            if(candidate && candidate.gameObject.activeInHierarchy)
            {
                return candidate;
            }
        }
        if(!UseDefaultSelectable)
        {
            return null;
        }
        return base.FindSelectableOnUp();
    }
}
