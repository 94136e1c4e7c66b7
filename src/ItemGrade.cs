/*
 * Shows a single grade marker from a serialized list for a reward. Init hides every marker, then
 * car and pet rewards show the marker for their data grade and all other rewards show the first
 * marker.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemGrade : MonoBehaviour {

    [SerializeField]
    private List<GameObject> gradeList;

    public void Init(DReward _reward) {
        Reset();

        switch(_reward.type) {
            case TYPE_REWARD.car:
            case TYPE_REWARD.carGatcha:
                Init_Solvonor(_reward.param);
                break;
            case TYPE_REWARD.pet:
            case TYPE_REWARD.petGatcha:
                this.Init_Pet(_reward.param);
                break;
            default:
                this.Init_Item();
                break;
        }
    }

    private void Init_Solvonor(int _pid) {
        DCar _info = new DCar(_pid, true);
        SetGrade(_info.grade);
    }

    private void Init_Pet(int _pid) {
        DPet _info = new DPet(_pid, true);
        SetGrade(_info.grade);
    }

    private void Init_Item() {
        // Rewards that are neither cars nor pets always use the lowest marker.
        NGUITools.SetActive(gradeList[0], true);
    }

    private void SetGrade(int _grade) {
        // Grades are one-based: grade 3 lights gradeList[2], so the grade must lie between 1 and
        // gradeList.Count.
        int _gradeIndex = _grade-1;
        NGUITools.SetActive(gradeList[_gradeIndex], true);
    }

    private void Reset() {
        for(int _i=0; _i<gradeList.Count; ++_i) {
            NGUITools.SetActive(gradeList[_i], false);
        }
    }
}
