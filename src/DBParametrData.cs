using System;
using Newtonsoft.Json;

/// <summary>
/// A saved parameter, found by its id and level: a string, or an object stored as JSON with its
/// type name.
/// </summary>
public class DBParametrData
{
    public int Id { get; set; }
    public int Level { get; set; }
    public string StringValue { get; set; }
    public string ObjectJson { get; set; }
    public string ObjectType { get; set; }

    public DBParametrData(int id, int level = 0)
    {
        Id = id;
        Level = level;
    }

    [JsonIgnore]
    public object ObjectValue
    {
        get
        {
            if (ObjectJson == null)
            {
                return null;
            }
            return JsonConvert.DeserializeObject(ObjectJson, Type.GetType(ObjectType));
        }
    }

    public void SetObjectContinedObject(object obj, string typeName)
    {
        ObjectJson = JsonConvert.SerializeObject(obj);
        ObjectType = typeName;
    }
}
