/*
 * Base behaviour for renderers whose material colours follow the colour scheme manager on each
 * physics step. Start caches the renderer and swaps in a material that is shared, through a static
 * cache, by every view with the same material name. It also subscribes to scene loads so it can
 * rebind to the manager after each load. Init enables the component only when a manager exists, so
 * subclass fixed-update hooks run only with a manager bound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public abstract class BaseColorChangeView : MonoBehaviour
{
    /// <summary>
    /// The cache is static, so it outlives scenes and is shared by all views: there is one copied
    /// material per original material name.
    /// </summary>
    private static Dictionary<string, Material> materialsStorage = new Dictionary<string, Material>();

    protected Renderer _renderer;
    protected ColorSchemeManager _colorManager;
    protected Material _myMaterial;

    private void Start()
    {
        _renderer = GetComponent<Renderer>();
        if (!_renderer)
        {
            Debug.LogError("missing renderer "+name);
            // Without a renderer the component removes itself before subscribing to anything.
            Destroy(this);
            return;
        }

        SceneManager.sceneLoaded += SceneManager_SceneLoaded;
        SetupMaterial();
        Init();
    }

    private void SetupMaterial()
    {
        string name = _renderer.sharedMaterial.name;
        if (materialsStorage.ContainsKey(name))
        {
            _myMaterial = materialsStorage[name];
        } else
        {
            // Reading .material makes a per-renderer copy. Caching it lets later views with the
            // same name reuse that copy instead of making their own.
            _myMaterial = _renderer.material;
            materialsStorage.Add(name, _myMaterial);
        }
        // Every view with this material name now renders with the same material object, so a
        // colour set on it changes all of them together.
        _renderer.sharedMaterial = _myMaterial;
    }

    private void SceneManager_SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // A destroyed renderer compares false, so the handler unsubscribes itself instead of
        // touching it.
        if (_renderer)
        {
            Init();
        } else
        {
            SceneManager.sceneLoaded -= SceneManager_SceneLoaded;
        }
    }

    private void Init()
    {
        if (ColorSchemeManager.HasInstance)
        {
            _colorManager = ColorSchemeManager.GetInstance;
            OnInit();
            _renderer.sharedMaterial = _myMaterial;
            enabled = true;
        } else
        {
            // Disabling stops FixedUpdate, so subclass code never runs with a null manager.
            enabled = false;
        }
    }

    protected virtual void OnInit()
    {

    }

    void FixedUpdate()
    {
        OnFixedUpdate();
    }

    protected virtual void OnFixedUpdate()
    {

    }
}

/// <summary>
/// Changing color of sprite
/// We neew this const, because MKGLowVert.glow change color by _MKGlowTexColor
/// depends of GlowColor property.
/// But if setup it manually, this script color of glow will be grey
/// Need constantly setup glow color
/// </summary>
public class ColorChangeView : BaseColorChangeView
{
    /// <summary>
    /// When false, only _MKGlowColor is written each step, and the glow texture colour keeps
    /// whatever the material had.
    /// </summary>
    public bool updateGlowTextureColor = true;

    Color _currentGlowColor;
    Color _currentMainColor;

    protected override void OnInit()
    {
        _currentGlowColor = _myMaterial.GetColor("_MKGlowTexColor");
        _currentMainColor = _myMaterial.GetColor("_Color");
    }

    protected override void OnFixedUpdate()
    {
        // Copied every fixed step, so the material tracks the manager's colour as it eases between
        // schemes.
        _currentGlowColor = _colorManager.GlowColor;
        if (updateGlowTextureColor)
        {
            _myMaterial.SetColor("_MKGlowTexColor", _currentGlowColor);
        }
        _myMaterial.SetColor("_MKGlowColor", _currentGlowColor);

        _renderer.sharedMaterial = _myMaterial;
    }
}
