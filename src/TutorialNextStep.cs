/*
 * Button hook that advances the tutorial only while a TutorialController still exists.
 */
using UnityEngine;

public class TutorialNextStep : MonoBehaviour 
{
    public void _NextStep()
    {
        if(TutorialController.instance != null)
        TutorialController.instance.NextStep();
    }
}
