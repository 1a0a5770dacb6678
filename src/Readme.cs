/*
 * Asset holding a title, an icon and sections of heading, text and link; it has no behaviour of
 * its own.
 */
using System;
using UnityEngine;

public class Readme : ScriptableObject
{
  public Texture2D icon;
  public string title;
  public Readme.Section[] sections;
  public bool loadedLayout;

  [Serializable]
  public class Section
  {
    public string heading;
    public string text;
    public string linkText;
    public string url;
  }
}
