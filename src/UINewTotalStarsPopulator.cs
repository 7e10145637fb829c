/*
 * Keeps a reference to the Text component on its own object from Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewTotalStarsPopulator : MonoBehaviour
{

    Text text;

    void Start()
    {
        text = GetComponent<Text>();
    }

    void Update()
    {
    }
}
