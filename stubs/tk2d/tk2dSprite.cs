// Stand-in for 2D Toolkit (stock types only): sprites that keep their sprite, colour, scale and
// size; nothing is drawn.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public int Count { get { return spriteDefinitions.Length; } }
}

public class tk2dBaseSprite : MonoBehaviour
{
	private tk2dSpriteDefinition current = new tk2dSpriteDefinition { name = "" };

	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;
	public tk2dSpriteDefinition CurrentSprite { get { return current; } }

	/// <summary>Shows the sprite of that name.</summary>
	public bool SetSprite(string spriteName)
	{
		current = new tk2dSpriteDefinition { name = spriteName };
		return true;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, int spriteId)
	{
		if (newCollection == null || spriteId < 0 || spriteId >= newCollection.Count)
		{
			return false;
		}
		current = newCollection.spriteDefinitions[spriteId] ?? new tk2dSpriteDefinition { name = "" };
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions { get; set; } = new Vector2(100f, 100f);
}
