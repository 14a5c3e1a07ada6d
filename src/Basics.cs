/*
 * Animates two cubes with DOTween on start, each moving by (-2, 2, 0) from where it stands over
 * one second and back again forever; cubeA uses the DOMove shortcut and cubeB the generic getter
 * and setter form.
 */
using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    // Use this for initialization
    void Start()
    {
        DOTween.Init(false, true, DG.Tweening.LogBehaviour.ErrorsOnly);
        cubeA.DOMove(new Vector3(-2, 2, 0), 1)
             .SetRelative()
             .SetLoops(-1, LoopType.Yoyo);
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
                        .SetRelative()
             .SetLoops(-1, LoopType.Yoyo);
    }
}
