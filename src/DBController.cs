/*
 * Keeps the game's save records in memory and stores them as one indented JSON file in the
 * persistent data folder. Awake loads the file if it exists; otherwise it starts an empty save
 * stamped with newSaveGameVersion. AddObject puts a record into the list for its type and writes
 * at once unless a transaction is open. Removals queued by AddToDeletableList happen only inside
 * Write. StartTransaction holds back writes until FinishTransactionForce, which always writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The local save: its records live in memory and are written as one JSON file in the
/// persistent data folder, which is read back when the controller wakes.
/// </summary>
public class DBController : Singleton<DBController>
{
    private const string FILE_NAME = "save.json";

    /// <summary>
    /// Game version written into a new save.
    /// </summary>
    public int newSaveGameVersion = 2274;

    private SaveFile save;
    private readonly List<object> deletable = new List<object>();
    private bool inTransaction;

    private class SaveFile
    {
        public int GameVersion;
        public List<DBParametrData> Params = new List<DBParametrData>();
        public List<DBDateItem> Items = new List<DBDateItem>();
        public List<DBDataKey> Keys = new List<DBDataKey>();
        public List<DBDataUseableItem> UseableItems = new List<DBDataUseableItem>();
    }

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
    }

    protected override void Awake()
    {
        base.Awake();
        if (File.Exists(FilePath))
        {
            save = JsonConvert.DeserializeObject<SaveFile>(File.ReadAllText(FilePath));
        }
        else
        {
            save = new SaveFile { GameVersion = newSaveGameVersion };
        }
    }

    public int GetGameVersion()
    {
        return save.GameVersion;
    }

    public DBParametrData GetParamData(int id)
    {
        return GetParamData(id, 0);
    }

    public DBParametrData GetParamData(int id, int level)
    {
        return save.Params.FirstOrDefault(p => p.Id == id && p.Level == level);
    }

    public List<DBDataUseableItem> GetUseableItems(int level)
    {
        return save.UseableItems.Where(i => i.level == level).ToList();
    }

    /// <summary>
    /// Adds or keeps the record; with writeNow the save is written unless a transaction holds it.
    /// </summary>
    public void AddObject<T>(T obj, bool writeNow = true)
    {
        // Adding a record that is queued for deletion cancels that deletion.
        deletable.Remove(obj);
        var list = ListFor(obj);
        if (!list.Contains(obj))
        {
            var param = obj as DBParametrData;
            if (param != null)
            {
                // A parameter is unique by Id and Level, so an older record with the same pair is
                // dropped before the new one is added. For example, adding (Id 5, Level 0)
                // replaces an existing (5, 0).
                save.Params.RemoveAll(p => p.Id == param.Id && p.Level == param.Level);
            }
            list.Add(obj);
        }
        // Inside a transaction nothing is written even with writeNow; changes stay in memory until
        // FinishTransactionForce.
        if (writeNow && !inTransaction)
        {
            Write();
        }
    }

    /// <summary>
    /// The record is removed at the next write.
    /// </summary>
    public void AddToDeletableList<T>(T obj)
    {
        if (obj != null && !deletable.Contains(obj))
        {
            deletable.Add(obj);
        }
    }

    public void StartTransaction()
    {
        inTransaction = true;
    }

    public void FinishTransactionForce()
    {
        inTransaction = false;
        Write();
    }

    public static T DeserializeObject<T>(string s)
    {
        return JsonConvert.DeserializeObject<T>(s);
    }

    private System.Collections.IList ListFor(object obj)
    {
        if (obj is DBParametrData) return save.Params;
        if (obj is DBDateItem) return save.Items;
        if (obj is DBDataKey) return save.Keys;
        if (obj is DBDataUseableItem) return save.UseableItems;
        // Any other type is rejected, so AddObject and Write throw on it.
        throw new ArgumentException("Not a save record: " + obj);
    }

    private void Write()
    {
        // Deletions are applied before serialising, so queued records never reach the file.
        foreach (var obj in deletable)
        {
            ListFor(obj).Remove(obj);
        }
        deletable.Clear();
        // Creates the folder if it is missing, so WriteAllText does not fail on a first run.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(save, Formatting.Indented));
    }
}
