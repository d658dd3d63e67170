/*
 * Asset describing one symbol: its sprite, name, category and tags.
 */
using UnityEngine;

public enum Category { Animal, Fruit, Vehicle, Tool, EMPTY }
public enum Tag { }

[CreateAssetMenu(fileName = "Data", menuName = "Symbol", order = 1)]
public class SymbolDefinition : ScriptableObject {
  public Sprite image;
  public string objectName = string.Empty;
  public Category category;
  public Tag[] tags;
}
