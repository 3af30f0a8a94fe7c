/*
 * Repositions a nested layout bottom-up: each enabled child UITable other than itself, then each
 * enabled UIGrid below it, is repositioned before the base table lays out its own children, so the
 * outer table sees their final sizes.
 */
using UnityEngine;

public class NestedUITable : UITable 
{

	[ContextMenu("Execute")]
	public override void Reposition()
	{
        var listUITable = GetComponentsInChildren<UITable>();
        if (listUITable != null)
        {
            foreach (var item in listUITable)
            {
                if (item == this) continue;
                if (!item.enabled) continue;
                item.Reposition();
            }
        }

        var listUIGrid = GetComponentsInChildren<UIGrid>();
        if (listUIGrid != null)
        {
            foreach (var item in listUIGrid)
            {
                if (!item.enabled) continue;
                item.Reposition();
            }
        }
        base.Reposition();
	}

}
