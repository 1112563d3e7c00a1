/*
 * Shows an item's name, cost and description. Name and cost are written straight to the text,
 * while a non-empty description is passed as a localization term.
 */
using System;
using UnityEngine;
using TMPro;
using I2.Loc;

public class ItemDetailsPanel : MonoBehaviour {
    [SerializeField] [Header("Fields")] private TMP_Text _itemName;
    [SerializeField] TMP_Text _description;
    private Localize _descriptionLocalize;
    [SerializeField] TMP_Text _cost;

    void Awake() {
        // Cached here, so SetDescription works only after Awake has run.
        _descriptionLocalize = _description.GetComponent<Localize>();
    }

    public void SetCost(string cost) { _cost.text = cost; }
    public void SetItemName(string name) { _itemName.text = name; }
    public void SetDescription(string description) {
        // An empty description clears the text directly instead of setting an empty term.
        if (description.Equals(string.Empty)) {
            _description.text = string.Empty;
        } else {
            _descriptionLocalize.SetTerm(description);
        }
    }
}
