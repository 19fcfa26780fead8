/*
 * Loads the dog and wear prefabs from an asset bundle and keeps the shared dog list, the chosen
 * dog and the set of bought dogs. These are read back from and written to DBController records.
 * Init must run first: it fills the lists, restores the worn wears and bought dogs, and then runs
 * DogsChoiser.Init. The picker and store code use GetDog, GetNextDog and RegisterItemBuy, and
 * SetChoisedDog stores the final choice.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssetBundles;
using JetBrains.Annotations;
using UnityEngine;

public class DogsController : Singleton<DogsController>
{

    /// <summary>
    /// Most state is static and so shared by all instances. Init only appends what is missing, so
    /// repeated runs do not duplicate entries.
    /// </summary>
    static DBParametrData dogSave;
    static DBParametrData boughtDogsSave;
    public List<WearBehaviour> wears = new List<WearBehaviour>();
    static bool needSave;
    public static DogAnimation currentSkeleton;
    static List<DogAnimation> dogAnims = new List<DogAnimation>();
    static List<string> boughtDogsData = new List<string>();

    public List<WearBehaviour> usedWears = new List<WearBehaviour>();

    public DogsController()
    {
        Singleton<DogsController>.Instance = this;
    }

    /// <summary>
    /// The lookup order is the chosen dog held in memory, then the saved GUID, then the default
    /// dog. A saved GUID that matches no loaded dog returns null. First throws if no dog is flagged
    /// default.
    /// </summary>
    public static DogAnimation GetDog()
    {
        if (currentSkeleton != null)
        {
            return currentSkeleton;
        }
        if (dogSave != null && !string.IsNullOrEmpty(dogSave.StringValue))
        {
            return dogAnims.FirstOrDefault(dogAnimation => dogAnimation.GetGuid().Equals(dogSave.StringValue));
        }
        return dogAnims.First(dogAnimation => dogAnimation.defaultAnim);
    }

    static DBParametrData boughtData;

    public static IEnumerator Init()
    {
        var operation = AssetBundleManager.LoadAssetsAsync<GameObject>(AssetLoadingManager.Assets.DOGS.GetString());
        while (!operation.IsDone())
        {
            yield return null;
        }

        // Each loaded object with a WearBehaviour is filed as a wear and skipped. Other objects
        // count only if they carry a DogAnimation, and null entries are skipped.
        yield return (operation as AssetBundleLoadAssetsOperationFull).PrepareList<GameObject>();
        var list = operation.GetList<GameObject>();
        foreach (var go in list)
        {
            if (go == null)
            {
                continue;
            }

            var wear = go.GetComponent<WearBehaviour>();
            if (wear != null)
            {
                if (!Singleton<DogsController>.Instance.wears.Contains(wear))
                {
                    Singleton<DogsController>.Instance.wears.Add(wear);
                }
                continue;
            }

            var dog = go.GetComponent<DogAnimation>();
            if (dog != null && !dogAnims.Contains(dog))
            {
                dogAnims.Add(dog);
            }
        }

        dogSave = Singleton<DBController>.Instance.GetParamData(SaveController.CHOISED_DOG) ?? new DBParametrData(SaveController.CHOISED_DOG);

        // Only wears saved in the Used state, and found among the loaded wears, are restored to
        // usedWears.
        var wearData = Singleton<DBController>.Instance.GetParamData(WearController.WEAR_SAVE_ID);
        if (wearData != null)
        {
            var savedWears = DBController.DeserializeObject<List<WearController.WearSaveData>>(wearData.StringValue);
            foreach (var wearSaveData in savedWears)
            {
                if (wearSaveData.state == WearState.Used)
                {
                    var wear = Singleton<DogsController>.Instance.wears.FirstOrDefault(w => w.ItemGUIDString.Equals(wearSaveData.guid));
                    if (wear != null && !Singleton<DogsController>.Instance.usedWears.Contains(wear))
                    {
                        Singleton<DogsController>.Instance.usedWears.Add(wear);
                    }
                }
            }
        }

        LoadBoughtData();

        // The picker is initialised inside this coroutine, so the menu is ready when Init
        // completes.
        yield return Singleton<DogsChoiser>.Instance.Init();

        yield return null;
    }

    /// <summary>
    /// A next value of true moves to a lower index, and both ends wrap. With three dogs, index 0
    /// and next true give -1, which becomes 2. A dog missing from the list (index -1) gives dog 0
    /// or the last dog.
    /// </summary>
    public static DogAnimation GetNextDog(bool next, DogAnimation currentDogAnimation)
    {
        var index = dogAnims.IndexOf(currentDogAnimation);
        index = next ? --index : ++index;

        if (index < 0)
        {
            index = dogAnims.Count - 1;
        }

        if (index >= dogAnims.Count)
        {
            index = 0;
        }

        return dogAnims[index];
    }

    public void SetChoisedDog(DogAnimation dog)
    {
        // The choice is compared with the previous one before it is set, so a new choice is saved.
        var previous = GetDog();
        currentSkeleton = dog;
        if (previous == dog)
        {
            return;
        }

        dogSave.StringValue = dog.GetGuid();
        Singleton<DBController>.Instance.AddObject(dogSave, false);
    }

    public static List<DogAnimation> GetDogs()
    {
        return dogAnims;
    }

    public bool IsBought(DogAnimation dogAnimation)
    {
        // The default dog counts as bought with no store record.
        if (dogAnimation.defaultAnim)
        {
            return true;
        }

        return boughtDogsData.Any(s => dogAnimation.ItemGUIDString.Equals(s));
    }

    public static void RegisterItemBuy(string id)
    {
        // Purchases are matched by storeID. Unknown ids and dogs already recorded are ignored.
        var boughtDog = dogAnims.FirstOrDefault(dogAnimation => dogAnimation.storeID.Equals(id));
        if (boughtDog == null || boughtDogsData.Contains(boughtDog.ItemGUIDString))
        {
            return;
        }

        boughtDogsData.Add(boughtDog.ItemGUIDString);
        SaveBoughtData();
    }

    /// <summary>
    /// The GUIDs are joined with an '@' after each, so "a" and "b" become "a@b@". An empty list
    /// writes nothing, and the write is wrapped in a transaction.
    /// </summary>
    private static void SaveBoughtData()
    {
        if (!boughtDogsData.Any())
        {
            return;
        }

        var stringvalue = string.Empty;
        boughtDogsData.ForEach(s => { stringvalue = stringvalue + s + "@"; });

        boughtDogsSave = Singleton<DBController>.Instance.GetParamData(SaveController.BOUGHT_DOG) ??
                         new DBParametrData(SaveController.BOUGHT_DOG);
        boughtDogsSave.StringValue = stringvalue;
        Singleton<DBController>.Instance.StartTransaction();
        Singleton<DBController>.Instance.AddObject(boughtDogsSave, false);
        Singleton<DBController>.Instance.FinishTransactionForce();
    }

    private static void LoadBoughtData()
    {
        boughtDogsSave = Singleton<DBController>.Instance.GetParamData(SaveController.BOUGHT_DOG) ??
                         new DBParametrData(SaveController.BOUGHT_DOG);

        // The saved record is parsed only while the in-memory list is empty. Empty pieces, such as
        // the one after the trailing '@', and duplicate pieces are skipped.
        if (boughtDogsData != null && !boughtDogsData.Any())
        {
            var stringvalue = boughtDogsSave.StringValue;
            if (!string.IsNullOrEmpty(stringvalue))
            {
                var split = stringvalue.Split('@');
                for (int i = 0; i < split.Length; i++)
                {
                    if (string.IsNullOrEmpty(split[i]) || boughtDogsData.Contains(split[i]))
                    {
                        continue;
                    }

                    boughtDogsData.Add(split[i]);
                }
            }
        }
    }

    /// <summary>
    /// Only the dog list is cleared. Wears, bought GUIDs and the chosen dog stay.
    /// </summary>
    public void ClearLoadedDogs()
    {
        dogAnims.Clear();
    }
}
