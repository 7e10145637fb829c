/*
 * Shows wind as a label and four drifting arrows. Setup places the two lower arrows a third of the
 * collider width either side of centre and moves each top arrow to its partner's x. All four then
 * get the same speed through WindArrow.SetSpeed. SetWindText shows the absolute wind times ten,
 * either plainly or, when GameManager's isWindFormularised is set, as a randomly chosen arithmetic
 * expression near that value.
 */
using UnityEngine;

public class WindVisualController: MonoBehaviour
{
    [SerializeField]
    private UILabel windLabel;

    [SerializeField]
    private WindArrow windArrow;

    [SerializeField]
    private WindArrow windArrow2;

    [SerializeField]
    private WindArrow topWindArrow;

    [SerializeField]
    private WindArrow topWindArrow2;

    [SerializeField]
    private BoxCollider arrowBoxCollider;

    private Vector3 arrow1StartPos;
    private Vector3 arrow2StartPos;
    private bool vectorsSet;

    private void Start ()
    {
        SetVectors ();
    }

    private void SetVectors ()
    {
        // Example: width 900 puts the arrows at x = -300 and 300, both at y = -75.
        float arrowPosOneX = arrowBoxCollider.size.x / 3f;
        float arrowPosTwoX = -(arrowBoxCollider.size.x / 3f);

        arrow1StartPos = new Vector3 (arrowPosTwoX, -75, 0f);
        arrow2StartPos = new Vector3 (arrowPosOneX, -75, 0f);

        vectorsSet = true;
    }

    public void Setup (float windSpeed)
    {
        // Setup may run before Start, so positions are computed on demand.
        if (!vectorsSet) {
            SetVectors ();
        }

        SetWindText (windSpeed);

        // The top arrows follow the bottom
        windArrow.transform.localPosition = arrow1StartPos;
        topWindArrow.transform.localPosition = new Vector3 (windArrow.transform.localPosition.x, topWindArrow.transform.localPosition.y, topWindArrow.transform.localPosition.z);

        windArrow2.transform.localPosition = arrow2StartPos;
        topWindArrow2.transform.localPosition = new Vector3 (windArrow2.transform.localPosition.x, topWindArrow2.transform.localPosition.y, topWindArrow2.transform.localPosition.z);

        windArrow.SetSpeed (windSpeed);
        windArrow2.SetSpeed (windSpeed);

        topWindArrow.SetSpeed (windSpeed);
        topWindArrow2.SetSpeed (windSpeed);
    }

    public void SetWindText (float _windSpeed)
    {
        if (_windSpeed < 0f) {
            _windSpeed *= -1f;
        }

        _windSpeed *= 10f;

        if (Singleton<GameManager>.Instance.isWindFormularised) {
            int randInt = NGUITools.RandomRange (0, 3);

            if (randInt == 0) {

                int _windInt = (int)_windSpeed;
                int _factor = NGUITools.RandomRange (1, 5);

                // Example: wind 37, factor 3: quotient 12, winder 60 shows (720/60)x3, which is
                // 36, since integer division drops the remainder.
                int _quotient = _windInt / _factor;

                int _winder = NGUITools.RandomRange (50, 100);

                int _baseWind = _quotient * _winder;

                windLabel.text = "(" + _baseWind + "/" + _winder + ")" + "x" + _factor;

            } else if (randInt == 1) {
                // Example: 37 shows 18+18, which is 36, losing the odd unit.
                int _result1 = (int)(_windSpeed / 2f);
                windLabel.text = _result1 + "+" + _result1;
            } else if (randInt == 2) {
                // Example: wind 37 and a pick of 80 shows 80-43, exactly 37.
                int _result2 = NGUITools.RandomRange ((int)(_windSpeed + 1), 100);
                int _secondSubNum = _result2 - (int)_windSpeed;
                windLabel.text = _result2 + "-" + _secondSubNum;
            } else if (randInt == 3) {
                int factorisedWind = Mathf.CeilToInt (_windSpeed / 4f);
                windLabel.text = "(" + factorisedWind + "x2) + " + "(" + factorisedWind + "x2)";
            }
        } else {
            // Example: input -0.37 becomes 3.7, and format "0" rounds it to show 4.
            windLabel.text = _windSpeed.ToString ("0");
        }
    }
}
