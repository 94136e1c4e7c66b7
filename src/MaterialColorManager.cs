/*
 * Swaps the materials on a GameObject's child renderers for a per-target clone that uses another
 * shader, for grey, brightness, white and alpha effects, and puts the original back on request.
 * RegisterMaterial records three entries per target: the first renderer's original material, the
 * clone and the renderer list. RevertMaterial removes all three together and destroys the clone. A
 * target holds one clone at a time, and asking for a different shader reverts the old one first.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialColorManager : SingletonMB<MaterialColorManager>
{
    /// <summary>
    /// Keyed by target root. The three maps gain and lose a key together.
    /// </summary>
    private Dictionary<GameObject, Material> originMaterials = new Dictionary<GameObject, Material>();
    private Dictionary<GameObject, Material> clonedMaterials = new Dictionary<GameObject, Material>();
    private Dictionary<GameObject, List<Renderer>> renderers = new Dictionary<GameObject, List<Renderer>>();
    
    public void Init()
    {
    }

    public void ChangeIntoGrey(GameObject _target)
    {
        Renderer[] targetRenderers = _target.transform.GetComponentsInChildren<Renderer>();
        if (targetRenderers.Length == 0)
            return;

        // The return value is ignored, because false also means a clone with this shader already
        // exists, and the lookup below then reuses it.
        RegisterMaterial(_target, "UNIT5/MobileGrayscaleVert");

        SetMaterial(_target, this.clonedMaterials[_target]);
    }

    public void SetColor(GameObject _target, Color _color)
    {
    }

    public void SetBrightness(GameObject _target, float _rate)
    {
        Renderer[] targetRenderers = _target.transform.GetComponentsInChildren<Renderer>();
        if (targetRenderers.Length == 0)
            return;

        RegisterMaterial(_target, "UNIT5/Unlit Alpha");

        Material clonedMat = this.clonedMaterials[_target];

        clonedMat.SetBrightness(_rate);

        List<Renderer> curRenderers = this.renderers[_target];
        // Only the first renderer is checked, since this class switches every renderer in the list
        // together.
        Material curMat = curRenderers[0].sharedMaterial;
        if (curMat != clonedMat)
        {
            for (int i = 0; i < curRenderers.Count; i++)
            {
                curRenderers[i].sharedMaterial = clonedMat;
            }
        }
    }

    public void SetWhite(GameObject _target, float _alpha)
    {
        Renderer[] targetRenderers = _target.transform.GetComponentsInChildren<Renderer>();
        if (targetRenderers.Length == 0)
            return;

        RegisterMaterial(_target, "UNIT5/MobileWhite");

        Material clonedMat = this.clonedMaterials[_target];
        clonedMat.SetAlpha(_alpha);

        SetMaterial(_target, this.clonedMaterials[_target]);
    }

    public void SetAlpha(GameObject _target, float _alpha)
    {
        // Unlike the other setters, this one reuses any existing clone whatever its shader, so an
        // alpha call after SetWhite keeps the white shader.
        if(!this.clonedMaterials.ContainsKey(_target) && !RegisterMaterial(_target, "UNIT5/MobileGrayAlpha"))
            return;

        // Full opacity shows the original material but keeps the registration, so a later lower
        // alpha reuses the same clone.
        if(_alpha >= 1f)
        {
            SetMaterial(_target, this.originMaterials[_target]);
        }
        else
        {
            Material clonedMat = this.clonedMaterials[_target];
            clonedMat.SetAlpha(_alpha);
            
            SetMaterial(_target, clonedMat);
        }
    }

    public void RevertMaterial(GameObject _target)
    {
        if (null == _target)
            return;

        // Unregistered targets are ignored, so a second revert does nothing.
        if (!this.originMaterials.ContainsKey(_target))
            return;

        Material originMat = this.originMaterials[_target];

        List<Renderer> curRenderers = this.renderers[_target];
        Material curMat = curRenderers[0].sharedMaterial;
        if (curMat != originMat)
        {
            for (int i = 0; i < curRenderers.Count; i++)
            {
                // Every renderer gets the first renderer's original material, since only that one
                // was recorded.
                curRenderers[i].sharedMaterial = originMat;
            }
        }

        this.originMaterials.Remove(_target);
        this.renderers.Remove(_target);

        Material clonedMat = this.clonedMaterials[_target];
        this.clonedMaterials.Remove(_target);
        // The clone was created with new Material, so it is destroyed here once no renderer uses
        // it.
        Destroy(clonedMat);
    }

    private bool RegisterMaterial(GameObject _target, string _shaderName)
    {
        if (this.clonedMaterials.ContainsKey(_target))
        {
            // The same shader is already registered, so nothing is created and false is returned.
            if (this.clonedMaterials[_target].shader.name == _shaderName)
                return false;

            RevertMaterial(_target);
        }

        List<Renderer> targetRenderers = new List<Renderer>(_target.transform.GetComponentsInChildren<Renderer>());
        // Only the first renderer named "shadowDummy" is left out of the swap.
        int idx = targetRenderers.FindIndex(e => e.transform.name == "shadowDummy");
        if (idx != -1)
            targetRenderers.RemoveAt(idx);
        if (targetRenderers.Count == 0)
            return false;

        this.originMaterials.Add(_target, targetRenderers[0].sharedMaterial);

        // The clone copies the first renderer's material properties and then takes the requested
        // shader; its name gains a "_Clone" suffix.
        Material clonedMat = new Material(targetRenderers[0].sharedMaterial);
        clonedMat.name = string.Format("{0}_Clone", clonedMat.name);

        clonedMat.shader = Shader.Find(_shaderName);
        this.clonedMaterials.Add(_target, clonedMat);

        this.renderers.Add(_target, targetRenderers);

        return true;
    }

    private void SetMaterial(GameObject _target, Material _mat)
    {
        List<Renderer> curRenderers = this.renderers[_target];
        Material curMat = curRenderers[0].sharedMaterial;
        // The loop is skipped when the first renderer already shows the material.
        if (curMat == _mat)
            return;

        for (int i = 0; i < curRenderers.Count; i++)
            curRenderers[i].sharedMaterial = _mat;
    }
}
