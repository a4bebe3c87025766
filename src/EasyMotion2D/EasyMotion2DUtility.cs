/*
 * Serializes bitmap-font data (characters, common metrics, face info, kerning pairs and texture
 * pages) to and from a BinaryWriter and BinaryReader, and finds the visible sprite primitive that
 * a ray hits. Each font class writes its fields in a fixed order in SaveToFile and reads them back
 * in that same order in LoadFromFile, so the two methods must change together. FontChar puts a
 * Sprite's own serialized block inside its record. FontPage stores only the texture name and looks
 * the texture up through ResourceHandler. EasyMotion2DUtility walks LayerRegistry's draw order and
 * tests each primitive's quad as two triangles.
 */
using System;
using UnityEngine;
using System.IO;
using EasyMotion2D;

namespace EasyMotion2D
{
[Serializable]
public class FontChar
{
	public int channel;
	public int height;
	public int id;
	public int page;
	public Sprite sprite;
	public int width;
	public int x;
	public int xAdvance;
	public int xOffset;
	public int y;
	public int yOffset;
	public FontChar()
	{
		
	}
	
	/// <summary>
	/// This write order is the stream format, with the sprite block between page and width;
	/// LoadFromFile must read the exact same sequence.
	/// </summary>
	public void SaveToFile( BinaryWriter bw )
	{
		bw.Write(channel);
		bw.Write(height);
		bw.Write(id);
		bw.Write(page);
		sprite.SaveToFile( bw );
		bw.Write(width);
		bw.Write(x);
		bw.Write(xAdvance);
		bw.Write(xOffset);
		bw.Write(y);
		bw.Write(yOffset);
	}
	public void LoadFromFile( BinaryReader bw)
	{
		channel =  bw.ReadInt32();
		height = bw.ReadInt32();
		id = bw.ReadInt32();
		page = bw.ReadInt32();
		// A new Sprite instance is created so the sprite's own LoadFromFile can read its part of
		// the stream before the remaining ints are read.
		Sprite newSprite = ScriptableObject.CreateInstance(typeof(Sprite)) as Sprite;
		newSprite.LoadFromFile( bw, null);
		newSprite.Init( );
		sprite = newSprite;
		width = bw.ReadInt32();
		x = bw.ReadInt32();
		xAdvance = bw.ReadInt32();
		xOffset = bw.ReadInt32();
		y = bw.ReadInt32();
		yOffset = bw.ReadInt32();
	}

}
[Serializable]
public class FontCommon
{
	public int alphaChannel;
	public int baseHeight;
	public int blueChannel;
	public int greenChannel;
	public int lineHeight;
	public bool packed;
	public int pages;
	public int redChannel;
	public int scaleH;
	public int scaleW;
	public FontCommon()
	{
	}
	
	public void SaveToFile( BinaryWriter bw )
	{
		bw.Write(alphaChannel);
		bw.Write(baseHeight);
		bw.Write(blueChannel);
		bw.Write(greenChannel);
		bw.Write(lineHeight);
		// packed is a bool and is written as a single byte, so it must be read back with
		// ReadBoolean and not ReadInt32.
		bw.Write(packed);
		bw.Write(pages);
		bw.Write(redChannel);
		bw.Write(scaleH);
		bw.Write(scaleW);
	}
	public void LoadFromFile( BinaryReader bw)
	{
		alphaChannel = bw.ReadInt32();
		baseHeight = bw.ReadInt32();
		blueChannel = bw.ReadInt32();
		greenChannel = bw.ReadInt32();
		lineHeight = bw.ReadInt32();
		packed = bw.ReadBoolean();
		pages = bw.ReadInt32();
		redChannel = bw.ReadInt32();
		scaleH = bw.ReadInt32();
		scaleW = bw.ReadInt32();
	}
}
[Serializable]
public class FontInfo
{
	public bool bold;
	public string charSet;
	public string face;
	public bool italic;
	public int outLine;
	public Rect padding;
	public int size;
	public bool smooth;
	public Vector2 spacing;
	public int stretchHeight;
	public int superSampling;
	public bool unicode;
	public FontInfo()
	{
	}
	
	/// <summary>
	/// Rect and Vector2 go through SpriteAnimationUtility so they match its ReadValue calls on
	/// load; charSet and face are written as length-prefixed strings.
	/// </summary>
	public void SaveToFile( BinaryWriter bw )
	{
		bw.Write(bold);
		bw.Write(charSet);
		bw.Write(face);
		bw.Write(italic);
		SpriteAnimationUtility.WriteValue( padding, bw );
		bw.Write(size);
		bw.Write(smooth);
		SpriteAnimationUtility.WriteValue( spacing, bw );
		bw.Write(stretchHeight);
		bw.Write(superSampling);
		bw.Write(unicode);
	}
	public void LoadFromFile( BinaryReader bw)
	{
		bold = bw.ReadBoolean();
		charSet = bw.ReadString();
		face = bw.ReadString();
		italic = bw.ReadBoolean();
		padding = (Rect) SpriteAnimationUtility.ReadValue( typeof( Rect ), bw );
		size = bw.ReadInt32();
		smooth = bw.ReadBoolean();
		spacing = (Vector2)SpriteAnimationUtility.ReadValue( typeof( Vector2 ), bw );
		stretchHeight = bw.ReadInt32();
		superSampling = bw.ReadInt32();
		unicode = bw.ReadBoolean();
	}

}
[Serializable]
public class FontKerning
{
	public int amount;
	public int first;
	public int second;
	public FontKerning()
	{
	}
	
	public void SaveToFile( BinaryWriter bw )
	{
		bw.Write(amount);
		bw.Write(first);
		bw.Write(second);
	}
	public void LoadFromFile( BinaryReader bw)
	{
		amount = bw.ReadInt32();
		first = bw.ReadInt32();
		second = bw.ReadInt32();
	}
}
[Serializable]
public class FontPage
{
	public int id;
	[HideInInspector]
	public uint texid;
	public Texture2D texture;
	public FontPage () 
	{
	}
	public void SaveToFile( BinaryWriter bw )
	{
		bw.Write(id);
		bw.Write(texid);
		// Only the texture's name goes into the stream, so loading depends on an asset with that
		// name being found again.
		bw.Write(texture.name);
	}
	public void LoadFromFile( BinaryReader bw)
	{
		id = bw.ReadInt32();
		texid = bw.ReadUInt32();
		string name = bw.ReadString();
		// texture first gets ResourceHandler's return value, and OnLoadedImg, wrapped as the
		// callback, replaces it with whatever object that callback is given.
		WrapAssignDelegate wd = new WrapAssignDelegate(new AssignDelegate(OnLoadedImg), null);
		texture = ResourceHandler.Load(name, wd) as Texture2D;
	}
	public void OnLoadedImg(UnityEngine.Object assign, WrapAssignDelegate wd)
	{
		texture = assign as Texture2D;
	}
}
}
public class EasyMotion2DUtility
{
	/// <summary>
	/// Ray-triangle test in the Möller-Trumbore form: the ray hits when the barycentric u and v are
	/// at least 0 and u + v is at most 1, with both checked against det before any division.
	/// </summary>
	static bool IntersectTriangle(Vector3 orig, Vector3 dir,
        Vector3 v0, Vector3 v1, Vector3 v2,
        float t, float u, float v)
	{
 
     // E1
    Vector3 E1 = v1 - v0;
 
    // E2
    Vector3 E2 = v2 - v0;
 
    // P
    Vector3 P = Vector3.Cross(dir, E2);
 
    // determinant
    float det = Vector3.Dot(E1, P);
 
    // keep det > 0, modify T accordingly
    Vector3 T;
    // Flipping T and det together keeps det positive, so the range checks below can compare
    // against det directly instead of dividing first.
    if (det > 0)
    {
        T = orig - v0;
    }
    else
        {
            T = v0 - orig;
            det = -det;
        }
        
     // If determinant is near zero, ray lies in plane of triangle
    if (det < 0.0001f)
	   return false;
 
    // Calculate u and make sure u <= 1
    u = Vector3.Dot( T, P );
    // u is still scaled by det here, so u > det means the true u is above 1. Example: det = 2 and
    // u = 3 give u / det = 1.5, which is outside the triangle.
    if( u < 0.0f || u > det )
        return false;
 
    // Q
    Vector3 Q = Vector3.Cross( T, E1 );
 
    // Calculate v and make sure u + v <= 1
    v = Vector3.Dot( dir, Q );
    if (v < 0.0f || u + v > det)
        return false;
 
    // Calculate t, scale parameters, ray intersects triangle
    t = Vector3.Dot( E2, Q );
 
    float fInvDet = 1.0f / det;
    t *= fInvDet;
    u *= fInvDet;
    v *= fInvDet;
 
	return true;
	}
	/// <summary>
	/// Returns the ownerID of the first visible primitive hit in LayerRegistry's draw order, or 0
	/// if none is hit. This is the first hit found, not the nearest one along the ray.
	/// </summary>
	public static int PickupObject( Ray ray )
	{
		foreach( int i in LayerRegistry.GetDrawOrder() )
		{
			SpriteLayer layer = LayerRegistry.GetLayer( i );
			for(int l=0;l < layer.size;++l)
			{
				SpritePrimitive sp = layer[l];
				if(sp.visible)
				{
					// The four positions form a quad split along the 0–2 diagonal into triangles
					// (0,1,2) and (0,2,3).
					if(IntersectTriangle(ray.origin,ray.direction, sp.position[0],sp.position[1], sp.position[2],0,0,0 ) ||
						IntersectTriangle(ray.origin,ray.direction, sp.position[0],sp.position[2], sp.position[3],0,0,0 )
					  )
					  {
					  	return sp.ownerID;
					  }
				}		
			}
			
		}
		return 0;
	}
}
