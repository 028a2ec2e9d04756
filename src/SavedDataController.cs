/*
 * Defines the saved game record and its controller. Inventory entries are keyed by a type made
 * from a category and an optional id, and each unit pairs such a key with a count. SavedData holds
 * the current skin, achievement data and that inventory. The controller adds nothing when the
 * first record is created.
 */
using System;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Achievements;
using OHM.UnityToolkit.Inventory;
using UnityEngine;

// --------- Inventory ---------

[Serializable]
public class SavedDataTUType : TUTypeStrId<SavedDataTUCategory> {
    public SavedDataTUType(SavedDataTUCategory category, string id = "") : base(category, id) {}

    /// <summary>
    /// Shared keys built from a category alone. AppController and BestScorePanel both read
    /// BEST_SCORE_DEFAULT, so they see the same stored best.
    /// </summary>
    public static SavedDataTUType CURRENCY = new SavedDataTUType(SavedDataTUCategory.CURRENCY);
    public static SavedDataTUType BEST_SCORE_DEFAULT = new SavedDataTUType(SavedDataTUCategory.BEST_SCORE_DEFAULT);
    public static SavedDataTUType NO_AD = new SavedDataTUType(SavedDataTUCategory.NO_AD);
}

[Serializable]
public class SavedDataTU : TransactionUnit<SavedDataTUType> {
    public SavedDataTU(SavedDataTUCategory cat, string id, int count) :
        base(new SavedDataTUType(cat, id), count) {
    }
}

[Serializable]
public class SavedDataTUList : TransactionUnitList<SavedDataTU> { }

[Serializable]
public class SavedDataInventory : Inventory<SavedDataTUType> {
    public SavedDataInventory() { }
}

[Serializable]
public class SavedData {
    [SerializeField]
    public string currentSkin;
    [SerializeField]
    public AchievementsData achievements;
    [SerializeField]
    public SavedDataInventory inventory = new SavedDataInventory();
}
public class SavedDataController : SavedDataController<SavedData> {
    /// <summary>
    /// The first record keeps only what SavedData's field initializers give it, including a new,
    /// empty-constructed inventory.
    /// </summary>
    protected override void FillInitialData(SavedData initialData) {
    }
}
