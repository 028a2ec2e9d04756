/*
 * Shows the stored best score once, at wake, padded to six digits in monospace: 42 shows as
 * 000042.
 */
using TMPro;
using UnityEngine;

public class BestScorePanel : MonoBehaviour {
    [SerializeField] private TextMeshPro text;
    
    private void Awake() {
        var app = FindObjectOfType<AppController>();
        var best = app.savedDataController.SavedData.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT);
        text.text = "<mspace=\"1\">" + best.ToString("000000") + "</mspace>";
    }
}
