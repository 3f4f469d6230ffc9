/*
 * Runs a step-by-step tutorial set up in the inspector, where each TutorialStep lists objects to
 * switch on, switch off and send Initialize to. NextStep turns off the previous step and turns on
 * the next one. After the last step, or on _EndTutorial, DestroyTutorial re-enables the global
 * objects, destroys the tutorial objects and this controller, and asks AppController to run
 * TestarPropagandaAposTutorial one second later.
 */
using UnityEngine;
using UnityEngine.UI;
using AppData;
using AppData.DataTypes;

public class TutorialController : MonoBehaviour
{
    static TutorialController _myInstance = null;
    public static TutorialController instance
    {
        get
        {
            // The instance is looked up again whenever the cached one is null, including after it
            // was destroyed, so callers get null once the tutorial is gone.
            if(_myInstance == null)
                _myInstance = FindObjectOfType<TutorialController>();
            return _myInstance;
        }
    }

    public int currentStep;

    [Tooltip("Objetos que serão desativados durante todo o tutorial, e serão reativados apenas no final")]
    public GameObject[] objectsToDeactivateGlobally;
    
    public TutorialStep[] steps;
    public GameObject[] objectsToDestroyOnEnd;

    [System.Serializable]
    public class TutorialStep
    {
        public GameObject[] deactivateObjects;
        public GameObject[] activateObjects;
        public GameObject[] initializeObjects;

    }

    public void StartTutorial()
    {
        Debug.LogWarning("Tutorial desligado forcado");
    }
    

    public void NextStep()
    {
        currentStep++;
        // For example, with 3 steps, going from 1 to 2 swaps steps 1 and 2. Going from 2 to 3
        // deactivates all steps and ends the tutorial.
        if (currentStep < steps.Length)
        {
            DeactivateStep(currentStep - 1);
            ActivateStep(currentStep);
        }
        else
        {
            for (int i = 0; i < steps.Length; i++)
                DeactivateStep(i);
            
            DestroyTutorial();
        }
    }

    public void _EndTutorial()
    {
        DeactivateStep(currentStep);
        DestroyTutorial();
    }

    public void DestroyTutorial()
    {
        // Invoke finds the method only by this exact name.
        AppController.instance.Invoke("TestarPropagandaAposTutorial", 1);

        for (int i = 0; i < objectsToDeactivateGlobally.Length; i++)
        {
            objectsToDeactivateGlobally[i].SetActive(true);
        }
        
        for (int i = 0; i < objectsToDestroyOnEnd.Length; i++)
            Destroy(objectsToDestroyOnEnd[i]);

        Destroy(this.gameObject);
    }

    void ActivateStep(int stepIndex)
    {
        SetStep(steps[stepIndex], true);
    }

    void DeactivateStep(int stepIndex)
    {
        SetStep(steps[stepIndex], false);
    }

    void SetStep(TutorialStep step, bool activate)
    {
        for (int i = 0; i < step.activateObjects.Length; i++)
            step.activateObjects[i].SetActive(activate);

        // Deactivating a step reverses both lists, so the objects it hid come back.
        for (int i = 0; i < step.deactivateObjects.Length; i++)
            step.deactivateObjects[i].SetActive(!activate);

        // Initialize is sent only on activation, to any component with that method, such as
        // TutorialDelayActive.
        if(activate)
            for (int i = 0; i < step.initializeObjects.Length; i++)
                step.initializeObjects[i].SendMessage("Initialize");
    }
}
