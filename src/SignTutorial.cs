/*
 * A tutorial sign that, on a direction-checked entry, opens the in-game tutorial for tutorialIdx.
 * It then hides itself unless the index is 9, and a hidden sign no longer receives triggers.
 */
using UnityEngine;

public class SignTutorial : SignBase {
    public int tutorialIdx;

    protected override void Awake() {
        base.Awake();
        useTriggerEnter = true;
    }

    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);

        SingletonMB2<InGameTutorialControl>.instance.OpenTutorial(tutorialIdx);
        // 一部のチュートリアルは標識を出したままにする
        if(tutorialIdx != 9) gameObject.SetActive(false);
    }
}
