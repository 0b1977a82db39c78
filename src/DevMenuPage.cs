/*
 * A dev menu page that spawns items from the menu's prefab as its children. When opened, it
 * activates itself, runs an optional open callback and lays its active items out in two columns.
 */
using System;
using UnityEngine;


public class DevMenuPage : MonoBehaviour
{
    private Action _openAction;
    private SpriteMeshGlyphExt _textMesh;
    private float _xOffset = 144.0f * 2.0f;
    private float _yStart = -80.0f;
    private float _yStep = -150.0f;


    // Unity methods

    private void Awake()
    {
        _textMesh = GetComponentInChildren<SpriteMeshGlyphExt>();
    }

    private void Start()
    {
        _textMesh.text = name;
        _textMesh.ApplyChanges();
    }

    private void Update()
    {
    }


    // Methods

    public void Init(Action initAction = null, Action openAction = null)
    {
        if (initAction != null)
        {
            initAction();
        }
        _openAction = openAction;
    }

    public DevMenuItem AddItem()
    {
        DevMenuItem item = Instantiate(DevMenu.instance.itemPrefab) as DevMenuItem;
        item.transform.parent = transform;
        item.transform.localPosition = new Vector3(0, 0, 1);
        return item;
    }

    public void Open()
    {
        gameObject.SetActive(true);
        if (_openAction != null)
        {
            _openAction();
        }
        // Items are collected after the open callback, so any items it adds are placed too;
        // GetComponentsInChildren skips inactive items here.
        DevMenuItem[] items = GetComponentsInChildren<DevMenuItem>();
        float y = _yStart;
        // Items alternate between x = -288 and x = 288, and y drops by 150 after every second
        // item, so items 0 to 3 land at (-288, -80), (288, -80), (-288, -230) and (288, -230).
        float x = -_xOffset;
        int i = 0;
        foreach (DevMenuItem item in items)
        {
            Vector3 v = item.transform.localPosition;
            v.x = x;
            v.y = y;
            item.transform.localPosition = v;
            x = -x;
            ++i;
            if ((i % 2) == 0)
            {
                y += _yStep;
            }
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
