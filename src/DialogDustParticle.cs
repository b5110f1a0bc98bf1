/*
 * Holds a particle system and plays it from a private method; its other callbacks are empty.
 */
using UnityEngine;

public class DialogDustParticle : MonoBehaviour
{
    public ParticleSystem dustDialog;
    public DialogDustParticle()
    {

    }

    void Start()
    {

    }

    void Update()
    {

    }

    private void PlayParticle()
    {
        dustDialog.Play();
    }
}
