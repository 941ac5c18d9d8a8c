// The example host's builders for the map editor scene ("MapEditor") and the map path view scene ("MapView").
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using static Kit;
using UnityEngine.Events;
using UnityEngine.UI;

public static class EditorScene
{
    /// <summary>The path view's control points (the MapMesh's children).</summary>
    public static readonly Vector3[] PathPoints = { new Vector3(0, 100), new Vector3(200, 250), new Vector3(0, 400), new Vector3(-200, 550), new Vector3(0, 700) };

    public static void Register()
    {
        Host.RegisterScene("MapEditor", BuildEditor);
        Host.RegisterScene("MapView", () => Kit.Root<MapPopup>("MapPopup", p =>
        {
            GameObject mesh = Kit.Child("MapMesh", p.transform);
            mesh.AddComponent<MapMesh>();
            mesh.AddComponent<LineRenderer>();
            for (int i = 0; i < PathPoints.Length; i++) Kit.Child("point" + i, mesh.transform).transform.localPosition = PathPoints[i];
        }));
    }

    static void BuildEditor()
    {
        // The editor lists and writes LEVEL_WORKING_DIR as a folder relative to the working folder and reads
        // each file back through Resources, as the game does: so the working folder is the Resources root.
        Directory.CreateDirectory(Path.Combine(Host.ResourcesPath, GameDefines.LEVEL_WORKING_DIR));
        Directory.SetCurrentDirectory(Host.ResourcesPath);
        Kit.Root<MapEditor>("MapEditor", e =>
        {
            Transform tab0 = Kit.Child("LevelTab", e.transform).transform, tab1 = Kit.Child("ConfigTab", e.transform).transform;
            Set(e, "m_tabLayers", new[] { tab0.gameObject, tab1.gameObject });
            Button[] tabs = { Kit.Child("LevelTabButton", e.transform).AddComponent<Button>(), Kit.Child("ConfigTabButton", e.transform).AddComponent<Button>() };
            Set(e, "m_tabsButton", tabs);
            for (int i = 0; i < tabs.Length; i++) { int tab = i; tabs[i].onClick.AddListener(() => e.OnChangeTab(tab)); }
            // Each list gets its first entry (the sample that the lists are grown from) under its layer.
            Transform zones = Layer(e, "m_zoneListLayer", tab0), levels = Layer(e, "m_levelListLayer", tab0), objects = Layer(e, "m_objectListLayer", tab0);
            foreach (var (f, holder) in new[] { ("m_zonesEntries", zones), ("m_levelsEntries", levels), ("m_objectInfoEntries", objects) })
                Set(e, f, Entries<MapEditorEntry>(f, holder, 1));
            foreach (var (f, holder, count) in new[] { ("m_fieldEntries", tab1, 1), ("m_tunnelParamEntries", tab1, 1), ("m_objectInfos", objects, 5) })
                Set(e, f, Entries<EditFieldEntry>(f, holder, count));
            // What the scene wires in the inspector: the skin dropdown, the potions and tunnel fields.
            Get<TMP_Dropdown>(e, "m_skinGroundDropDown").onValueChanged.AddListener(v => e.OnChangeSkin());
            foreach (var (f, edited) in new (string, UnityAction)[] { ("m_potionsField", e.OnChangedPotion), ("m_tunnelsField", e.OnChangedTunnel) })
            {
                EditFieldEntry field = Get<EditFieldEntry>(e, f);
                field.transform.SetParent(tab1, false);
                field.valueText.onEndEdit.AddListener(v => edited());
            }
            // The placed objects' rect is the scroll view's content, 120 units a map cell; the viewport shows 10 cells.
            ScrollRect scroll = Get<ScrollRect>(e, "m_objectLayerScrollRect");
            scroll.transform.SetParent(objects, false);
            scroll.content = Get<RectTransform>(e, "m_objectsRect");
            scroll.content.SetParent(scroll.transform, false);
            scroll.viewport = (RectTransform)Kit.Child("Viewport", scroll.transform).AddComponent<RectTransform>();
            scroll.viewport.sizeDelta = new Vector2(1200, 600);
        });
    }

    static Transform Layer(MapEditor e, string field, Transform tab)
    {
        Transform t = Get<GameObject>(e, field).transform;
        t.SetParent(tab, false);
        return t;
    }

    static List<T> Entries<T>(string name, Transform holder, int count) where T : MonoBehaviour
    {
        var list = new List<T>();
        for (int i = 0; i < count; i++)
        {
            GameObject go = Kit.Child(name.Substring(2) + i, holder);
            go.AddComponent<Image>();
            list.Add(Kit.Fill(go.AddComponent<T>()));
        }
        return list;
    }
}
