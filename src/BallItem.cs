/*
 * Attaches a glow particle effect to a ball model and tints it, keeping the particle's own alpha.
 */
using UnityEngine;
public class BallItem : MonoBehaviour
{
    [SerializeField] GameObject glowEffectPrefab;
    ParticleSystem glowParticle;

    private void Start()
    {
    }

    public BallItem CreateGlowEffect()
    {
        // Returns null when no prefab is set, so callers must check the result.
        if (glowEffectPrefab == null) return null;
        // The glow goes under the first child when there is one, otherwise under this object.
        var parent = transform.childCount > 0 ? transform.GetChild(0) : transform;
        var effectGO = Instantiate(glowEffectPrefab,parent);
        
        effectGO.SetActive(true);
        effectGO.transform.localPosition = Vector3.zero;

        glowParticle = effectGO.GetComponent<ParticleSystem>();
        return this;
    }

    public void SetGlowColor(Color color)
    {
        if (glowParticle == null) return;
        var main = glowParticle.main;
        // Only RGB is replaced; the current start-colour alpha is kept.
        main.startColor = new Color(color.r,color.g,color.b,main.startColor.color.a);
    }
}
