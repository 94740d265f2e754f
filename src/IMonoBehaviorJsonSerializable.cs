/*
 * Lets an object write its state to JSON and read it back.
 */
using UnityEngine;

public interface IMonoBehaviorJsonSerializable
{
    string Serialize();
    void Deserialize(string json);
}
