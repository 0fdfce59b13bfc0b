/*
 * Cuts a sprite sheet into frames, optionally recolouring it, and plays named animations on the
 * object's SpriteRenderer. Start builds the frame list and then calls SetupAnimations; Update
 * advances frames on a timer through nextFrame. setAnim picks an animation by name and a direction
 * whose frameOffset is added to every frame number, so each direction's frames lie a fixed
 * distance apart in the list. Subclasses can override SetupAnimations and AnimEnd.
 */
using UnityEngine;
using System.Collections;

public class SpriteAnimator : MonoBehaviour
{
    /// <summary>
    /// Holds the sliced sprites in reading order from the sheet's top-left; animation frame numbers
    /// plus the direction offset index into it.
    /// </summary>
    public ArrayList image = new ArrayList();
    public SpriteRenderer spriteRenderer;
    public Anim[] animations;

    public AnimDirection[] directions;

    public Texture2D spriteSource;
    public Texture2D largeImageSource;
    public Texture2D largeImage;

    public Texture2D icon;
    public Vector2 frameSize = new Vector2(32, 32);

    private string currentAnimName;

    /// <summary>
    /// Holds a direction's frameOffset, not an index into directions.
    /// </summary>
    private int currentDirection;
    public int currentAnim;

    /// <summary>
    /// Position within the current animation's frames array.
    /// </summary>
    public int frame;

    public bool hasPaletteSwap;

    /// <summary>
    /// Entries match StandardPalette by position: a pixel equal to the standard entry at index i is
    /// drawn with this palette's entry i.
    /// </summary>
    public Palette SwapPalette = new Palette(new string[]{"ff1a1a","b91010","68b69f","20775d","803127","000000","f6b96c","be6f40"});

    static public Palette StandardPalette = new Palette(new string[]{"68b69f","20775d","ff1a1a","b91010","03a600","026000","f6b96c","be6f40"});

	// Use this for initialization
	void Start ()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        if(hasPaletteSwap)
        {
            GenerateSprites(SwapPalette);
        }
        else
        {
            GenerateSprites();
        }
        
	    SetupAnimations();
	}

	// Update is called once per frame
	void Update ()
    {
        // Example: frameRate 10 at 60 frames per second adds about 0.17 per frame, so roughly
        // every sixth frame advances; leftover time is dropped because nextFrame resets the timer
        // to 0.
        frameTimer += frameRate * Time.deltaTime;
        
            if (frameTimer >= 1)
            {
                nextFrame();
            }
        
	}

    public void GenerateSprites(Palette palette)
    {
        if(spriteSource != null)
        {

            Texture2D sheet = new Texture2D(spriteSource.width, spriteSource.height, TextureFormat.ARGB32, false);
            sheet.filterMode = FilterMode.Point;
            Vector2 source = new Vector2(spriteSource.width, spriteSource.height);
            Color[] pixels = spriteSource.GetPixels(0, 0, spriteSource.width, spriteSource.height);
            Color[] outColors = spriteSource.GetPixels(0, 0, spriteSource.width, spriteSource.height);
            for (int i = 0; i < pixels.Length; i++)
            {
                // Fully transparent pixels keep their copied values. Other pixels are swapped only
                // on an exact colour match in the standard palette, and unmatched colours pass
                // through.
                if (pixels[i].a != 0)
                {
                    int index = System.Array.IndexOf(SpriteAnimator.StandardPalette.list, pixels[i]);

                    if (index != -1)
                    {
                        outColors[i] = palette.list[index];
                    }
                    else
                    {
                        outColors[i] = pixels[i];
                    }
                }
            }
            sheet.SetPixels(outColors);
            sheet.Apply();
            icon = new Texture2D(32, 32, TextureFormat.ARGB32, false);
            // The icon is the 32 by 32 block at the sheet's top-right corner, since texture
            // coordinates start at the bottom-left; the sheet must be at least 32 pixels each way.
            icon.SetPixels(sheet.GetPixels((int)source.x - 32, (int)source.y - 32, 32, 32));
            icon.Apply();
            int frameIndex = 0;
            // Rows are read from the top (y = 1 is the top row), each left to right; on a 128 by
            // 64 sheet of 32 by 32 frames, index 5 is row two, column two. Sprites are appended,
            // so indexes assume image starts empty.
            for (int y = 1; y <= source.y / frameSize.y; y++)
            {
                for (int x = 0; x < source.x / frameSize.x; x++)
                {

                    image.Add(Sprite.Create(sheet, new Rect(x * frameSize.x, source.y - y * frameSize.y, frameSize.x, frameSize.y), new Vector2(0.5f, 0.5f), 10));
                    frameIndex++;
                }
            }
        }
        else
        {
            // Without a sheet no frames are made, and the large image doubles as the icon.
            icon = largeImageSource;
        }

        largeImage = largeImageSource;
    }
    /// <summary>
    /// Uses the same slicing and icon as the palette version, keeping the sheet's colours
    /// unchanged.
    /// </summary>
    public void GenerateSprites()
    {
        if(spriteSource != null)
        {

            Texture2D sheet = new Texture2D(spriteSource.width, spriteSource.height, TextureFormat.ARGB32, false);
            sheet.filterMode = FilterMode.Point;
            Vector2 source = new Vector2(spriteSource.width, spriteSource.height);
            Color[] pixels = spriteSource.GetPixels(0, 0, spriteSource.width, spriteSource.height);
            Color[] outColors = spriteSource.GetPixels(0, 0, spriteSource.width, spriteSource.height);
            outColors = pixels;
            sheet.SetPixels(outColors);
            sheet.Apply();
            icon = new Texture2D(32, 32, TextureFormat.ARGB32, false);
            icon.SetPixels(sheet.GetPixels((int)source.x - 32, (int)source.y - 32, 32, 32));
            icon.Apply();
            int index = 0;
            for (int y = 1; y <= source.y / frameSize.y; y++)
            {
                for (int x = 0; x < source.x / frameSize.x; x++)
                {

                    image.Add(Sprite.Create(sheet, new Rect(x * frameSize.x, source.y - y * frameSize.y, frameSize.x, frameSize.y), new Vector2(0.5f, 0.5f), 10));
                    index++;
                }
            }
        }
        else
        {
            icon = largeImageSource;
        }
        largeImage = largeImageSource;
    }
    public bool animLocked;
    public float frameTimer = 0;
    public float frameRate;
    public void setAnim(string name, float dir)
    {
        bool restart;
        if (name == currentAnimName)
        {
            restart = true;
        }
        else
        {
            restart = false;
        }

        currentDirection = GetDirection(dir);

        // The loop does not stop at a match, so with duplicate names the last one wins; an unknown
        // name leaves currentAnim as it was.
        for (int i = 0; i < animations.Length; i++)
        {
            if (GetAnim(i).name == name)
            {
                if(currentAnim != i)
                {
                    restart = true;
                }
                currentAnim = i;
            }
        }

        if(restart)
        {
            // Switching to a different animation starts it from frame 0.
            frame = 0;
        }
    }
    public void setAnim(string name, string dir)
    {
        bool restart;
        if (name == currentAnimName)
        {
            restart = true;
        }
        else
        {
            restart = false;
        }

        currentDirection = GetDirection(dir);

        for (int i = 0; i < animations.Length; i++)
        {
            if (GetAnim(i).name == name)
            {
                if (currentAnim != i)
                {
                    restart = true;
                }
                currentAnim = i;
            }
        }

        if (restart)
        {
            frame = 0;
        }
    }
    public void setAnim(string name)
    {
        bool restart;
        if (name == currentAnimName)
        {
            restart = true;
        }
        else
        {
            restart = false;
        }

        int direction = currentDirection;

        for (int i = 0; i < animations.Length; i++)
        {
            if (GetAnim(i).name == name)
            {
                if (currentAnim != i)
                {
                    restart = true;
                }
                currentAnim = i;
            }
        }

        if (restart)
        {
            frame = 0;
        }
    }
    public int GetDirection(string dir)
    {
        foreach (var direction in directions)
        {
            if (direction.name == dir)
            {
                return direction.frameOffset;
            }
        }
        // Unknown names fall back to offset 0.
        return 0;
    }
    public int GetDirection(float dir)
    {
        foreach (var direction in directions)
        {
            Debug.Log("check angle " + dir + " center angle" + direction.CenterAngle + " difference " + Mathf.DeltaAngle(dir, direction.CenterAngle));

            // DeltaAngle handles wraparound: dir 350 against centre 0 gives 10, inside a range of
            // 45. The first matching direction in array order wins, and no match gives offset 0.
            if (Mathf.Abs(Mathf.DeltaAngle(dir,direction.CenterAngle)) <= direction.AngleRange)
            {
                return direction.frameOffset;
            }
        }
        return 0;
    }
    public void nextFrame()
    {
        // A non-looping animation stays on its last frame and calls AnimEnd again on every tick
        // after it ends; a looping one wraps to 0.
        if (frame < GetAnim(currentAnim).frames.Length - 1)
        {
                frame++;
        }
        else if (!GetAnim(currentAnim).loops)
        {
            frame = GetAnim(currentAnim).frames.Length-1;
            AnimEnd(GetAnim(currentAnim).name);
        }

        else
        {
            frame = 0;
        }
        // Example: frames {0, 1, 2} with direction offset 3 show sprites 3, 4 and 5.
        int trueFrame = GetAnim(currentAnim).frames[frame] + currentDirection;

        // -1 marks a blank frame, whatever the direction offset.
        if (GetAnim(currentAnim).frames[frame] == -1)
        {
            spriteRenderer.enabled = false;
        }
        else
        {
            spriteRenderer.enabled = true;
            spriteRenderer.sprite = (Sprite)image[trueFrame];
        }
        frameTimer = 0;

    }
    public void SetAnimProgress(float progress)
    {
        // Maps progress from 0 to 1 onto frames: with 4 frames, 0.6 gives floor(2.4) = 2, and 1.0
        // gives 4, clamped to 3. The direction offset is not added here.
        frame = (int)Mathf.Floor(GetAnim(currentAnim).frames.Length * progress);
        if(frame >= GetAnim(currentAnim).frames.Length)
        {
            frame = GetAnim(currentAnim).frames.Length - 1;
        }
        int trueFrame = GetAnim(currentAnim).frames[frame];

        if (trueFrame == -1)
        {
            spriteRenderer.enabled = false;
        }
        else
        {
            spriteRenderer.enabled = true;
            spriteRenderer.sprite = (Sprite)image[trueFrame];
        }
    }
    public virtual void AnimEnd(string anim)
    {

    }
    public virtual void SetupAnimations()
    {

    }
    public Anim GetAnim(int index)
    {
        // Indexes at or past the end return null.
        if (index < animations.Length)
        {
            return animations[index];
        }
        else
        {
            return null;
        }
    }

}
