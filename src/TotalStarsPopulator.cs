/*
 * Shows the star total in a label and counts it up over about timeToRackup seconds whenever the
 * total grows. Each frame, Update compares the total with previousStars, starts Rackup on a change
 * and writes starRackup to the label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TotalStarsPopulator : MonoBehaviour {

    UILabel thisLabel;

    int previousStars;
    int additionAmount;
    int starRackup;

    bool isRackupRunning = false;

    Coroutine rackupRoutine;

    public float timePassed;
    public float timeToRackup = 2f;

    private void OnEnable()
    {
        thisLabel = GetComponent<UILabel>();
        previousStars = Singleton<ScoreManager>.Instance.Stars;

        timePassed = 0;
        isRackupRunning = false;
    }

    void Update () {
        //check to see if the amount of stars has changed
        if (previousStars != Singleton<ScoreManager>.Instance.Stars)
        {
            starRackup = previousStars;
            // A rise from 40 to 140 gives additionAmount 100. With timeToRackup 2 and a 0.016 s
            // frame, each step is ceil(0.8) = 1, so the count moves at least one per frame.
            additionAmount = Singleton<ScoreManager>.Instance.Stars - previousStars;
            // StartCoroutine runs Rackup up to its first yield before returning. On a drop, the
            // loop never runs and starRackup is set directly to the new total.
            rackupRoutine = StartCoroutine(Rackup());
            timePassed = 0;
            isRackupRunning = true;
        }
        previousStars = Singleton<ScoreManager>.Instance.Stars;

        //in case the current amount of stars is less than the previous Add amount
        if(starRackup != Singleton<ScoreManager>.Instance.Stars && !isRackupRunning)
        {
            starRackup = Singleton<ScoreManager>.Instance.Stars;
        }

        thisLabel.text = starRackup.ToString();
    }

    IEnumerator Rackup()
    {
        isRackupRunning = false;
        while (starRackup < Singleton<ScoreManager>.Instance.Stars)
        {
            isRackupRunning = true;
            int amountToAdd = Mathf.CeilToInt(additionAmount * (Time.deltaTime / timeToRackup));

            starRackup += amountToAdd;
            yield return null;
        }
        starRackup = Singleton<ScoreManager>.Instance.Stars;
    }

    void OnDisable()
    {
        if (isRackupRunning && rackupRoutine != null)
        {
            StopCoroutine(rackupRoutine);
        }
    }

}
