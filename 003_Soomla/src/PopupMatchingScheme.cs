/*
 * A popup whose Init refreshes the skins and tints of every matching-scheme row.
 */
using UnityEngine;

public class PopupMatchingScheme : PopupBase
{
    public DisplayMatchingSchemeListItem[] items;

    public override void Init()
    {
        foreach (DisplayMatchingSchemeListItem item in items)
        {
            item.Init();
        }
    }
}
