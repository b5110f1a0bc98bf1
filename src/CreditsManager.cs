/*
 * Slides the attached UI panel to anchor (0,0) or off to x -2000, each over one second, using
 * DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class CreditsManager : MonoBehaviour
{
    public CreditsManager()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnShow()
    {
        transform.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 0, 0), 1f);
    }

    public void OnHide()
    {
        transform.GetComponent<RectTransform>().DOAnchorPos(new Vector3(-2000, 0, 0), 1f);
    }
}
