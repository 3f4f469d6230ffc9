/*
 * Slides a UI element's anchored x between two configured values along a curve, keeping y
 * unchanged. MoveToPosition ignores a request for the end already recorded, fetches the
 * RectTransform on first use, and starts a coroutine that advances progress each frame, snaps to
 * the target, records the reached end and calls the optional callback.
 */
using System.Collections;

using UnityEngine;

public class RectPosTweenX : MonoBehaviour
{
    public delegate void EmptyDelegate();

    #region editor fields

    public float position1;
    public float position2;
    [Tooltip("Curva de movimento do objeto")]
    public AnimationCurve positionCurve;
    [Tooltip("Quanto tempo o objeto levara para percorrer de position 1 a position 2, em segundos")]
    public float speed = 1f;

    #endregion editor fields

    /// <summary>
    /// Starts true, so the element is assumed to begin at position1 and MoveToPosition(1) is
    /// ignored until a move to 2 finishes.
    /// </summary>
    private bool _myAtPosition1 = true;

    private RectTransform _myRectTransform;

    #region public

    public bool atPosition1 => _myAtPosition1;

    public void MoveToPosition(int toPosition, EmptyDelegate onFinishMoving = null)
    {
        if (_myAtPosition1 && toPosition == 1) return;
        if (!_myAtPosition1 && toPosition == 2) return;

        if (_myRectTransform == null)
        {
            _myRectTransform = gameObject.GetComponent<RectTransform>();
        }

        StartCoroutine(_MyMoveToPosition(toPosition, onFinishMoving));
    }

    #endregion public

    private IEnumerator _MyMoveToPosition(int toPosition, EmptyDelegate onFinishMoving = null)
    {
        var _from = toPosition == 2 ? position1 : position2;
        var _to = toPosition == 1 ? position1 : position2;
        // Signed so that from plus distance times a curve value of 1 equals to; for example
        // position1 0 and position2 100, moving to 1: from 100, distance -100.
        var _distance = toPosition == 2 ? position2 - position1 : position1 - position2;
        var _progress = 0f;

        // Loop ends once x is within one frame's expected step (deltaTime * speed * 2) of the
        // target, then the assignment after the loop snaps it there. The margin grows with speed,
        // so larger durations stop further away.
        while (Mathf.Abs(_myRectTransform.anchoredPosition.x - _to) > Time.deltaTime * speed * 2f)
        {
            // Speed acts as a duration: with speed 2, progress reaches 1 after about 2 seconds.
            _progress += Time.deltaTime / speed;
            _myRectTransform.anchoredPosition = new Vector2(_from + _distance * positionCurve.Evaluate(_progress), _myRectTransform.anchoredPosition.y);
            yield return new WaitForEndOfFrame();
        }

        _myRectTransform.anchoredPosition = new Vector3(_to, _myRectTransform.anchoredPosition.y);

        // The flag changes only after the move completes.
        if (toPosition == 1)
        {
            _myAtPosition1 = true;
        }
        else
        {
            _myAtPosition1 = false;
        }

        onFinishMoving?.Invoke();
    }
}
