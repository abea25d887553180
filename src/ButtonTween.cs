using UnityEngine;
using DG.Tweening;

/// <summary>
/// A settings button that slides moveY out from where it rests, and back, then switches off.
/// </summary>
public class ButtonTween : MonoBehaviour
{
    public float moveY;
    private float restY;

    void Awake()
    {
        restY = transform.localPosition.y;
    }

    public void MoveForward()
    {
        transform.DOKill();
        transform.DOLocalMoveY(restY + moveY, 0.5f);
    }

    public void MoveBackward()
    {
        transform.DOKill();
        transform.DOLocalMoveY(restY, 0.5f).OnComplete(() => gameObject.SetActive(false));
    }
}
