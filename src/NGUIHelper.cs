/*
 * Helpers for the NGUI 2D scene: they find its root through the BackButtonProcessor object, reuse
 * or instantiate prefabs beneath it by name, and add a full-screen input blocker.
 */
using System;
using UnityEngine;

public static class NGUIHelper
{
    public static GameObject Find2DSceneRoot()
    {
        var processor = UnityEngine.Object.FindObjectOfType<BackButtonProcessor>();
        return processor.transform.gameObject;
    }

    public static T FindOrCreate<T>(string prefabPath, string prefabName) where T : UnityEngine.Component
    {
        return FindOrCreate<T>(Find2DSceneRoot(), prefabPath, prefabName);
    }

    public static T FindOrCreate<T>(GameObject findRoot, string prefabPath, string prefabName) where T : UnityEngine.Component
    {
        if (findRoot == null)
            return null;

        // A found object is reused only if it carries T. Otherwise it is destroyed and a fresh
        // copy is loaded from the asset bundle.
        var t = RecursiveFinder.FindChild(findRoot.transform, prefabName);

        if (t != null)
        {
            var script = t.GetComponent<T>();

            if (script != null)
                return script;

            UnityEngine.Object.DestroyObject(t.gameObject);
        }

        GameObject prefab = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleDataAsGameObject(prefabPath + prefabName, false, false);

        GameObject go = NGUITools.AddChild(findRoot, prefab);
        // The name is set to prefabName so the next lookup finds this instance.
        go.name = prefabName;
        // Copies the prefab's own local position back after AddChild places the new child.
        go.transform.localPosition = prefab.transform.localPosition;

        return go.GetComponent<T>();
    }

    public static GameObject CreateInputBlocker()
    {
        var root = Find2DSceneRoot();
        var panel = NGUITools.AddChild<UIPanel>(root);
        panel.name = "InputBlocker";
        // Panel depth 1001 and widget depth int.MaxValue put the blocker above panels of lower
        // depth. The 2048-square collider catches touches, and autoResizeBoxCollider keeps the
        // collider matched to the widget.
        panel.depth = 1001;

        var widget = NGUITools.AddWidget<UIWidget>(panel.gameObject, int.MaxValue);
        widget.width = 2048;
        widget.height = 2048;
        NGUITools.AddWidgetCollider(widget.cachedGameObject);
        widget.autoResizeBoxCollider = true;

        return panel.cachedGameObject;
    }
}
