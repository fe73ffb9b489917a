using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// This class describes a texture atlas and the sprites it contains.
/// </summary>
[Serializable]
[XmlRoot("TextureAtlas")]
public class AF2DAtlasInfo
{
    /// <summary>
    /// The sprites contained in the atlas.
    /// </summary>
    [XmlElement("sprite")]
    public List<AF2DAtlasInfo.Sprite> sprites = new List<AF2DAtlasInfo.Sprite>();

    /// <summary>
    /// The path of the atlas image.
    /// </summary>
    [XmlAttribute("imagePath")]
    public string name { get; set; }

    /// <summary>
    /// The width of the atlas.
    /// </summary>
    [XmlAttribute("width")]
    public int width { get; set; }

    /// <summary>
    /// The height of the atlas.
    /// </summary>
    [XmlAttribute("height")]
    public int height { get; set; }

    /// <summary>
    /// A class defining a single sprite inside the atlas.
    /// </summary>
    [Serializable]
    public class Sprite
    {
        /// <summary>
        /// Creates an empty sprite entry.
        /// </summary>
        public Sprite()
        {
            // The parameterless constructor is the one XmlSerializer uses, so a sprite read from
            // XML without an "r" attribute keeps an empty rotation rather than null.
            rotation = string.Empty;
        }

        /// <summary>
        /// Creates a sprite entry with the given values.
        /// </summary>
        /// <param name="name"> The name of the sprite. </param>
        /// <param name="x"> The horizontal position within the atlas. </param>
        /// <param name="y"> The vertical position within the atlas. </param>
        /// <param name="width"> The width of the sprite. </param>
        /// <param name="height"> The height of the sprite. </param>
        /// <param name="rotation"> The rotation of the sprite. </param>
        public Sprite(string name, int x, int y, int width, int height, string rotation = "")
        {
            // Each value maps to a short XML attribute name (n, x, y, w, h, r), so renaming a
            // property here does not change the file format but changing an attribute name does.
            this.name = name;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            // Rotation stays a string and defaults to empty, so callers can test for an unrotated
            // sprite without checking for null.
            this.rotation = rotation;
        }

        /// <summary>
        /// The name of the sprite.
        /// </summary>
        [XmlAttribute("n")]
        public string name { get; set; }

        /// <summary>
        /// The horizontal position within the atlas.
        /// </summary>
        [XmlAttribute("x")]
        public int x { get; set; }

        /// <summary>
        /// The vertical position within the atlas.
        /// </summary>
        [XmlAttribute("y")]
        public int y { get; set; }

        /// <summary>
        /// The width of the sprite.
        /// </summary>
        [XmlAttribute("w")]
        public int width { get; set; }

        /// <summary>
        /// The height of the sprite.
        /// </summary>
        [XmlAttribute("h")]
        public int height { get; set; }

        /// <summary>
        /// The rotation of the sprite.
        /// </summary>
        [XmlAttribute("r")]
        public string rotation { get; set; }
    }
}
