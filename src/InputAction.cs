/*
 * The nine button actions, one a grid cell: the value is the cell's index, bottom row first.
 */
public enum InputAction {
  _0, _1, _2, _3, _4, _5, _6, _7, _8
}
