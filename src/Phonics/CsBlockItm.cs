/*
 * Holds one word or letter block in the phonics puzzle UI and drives its child objects named
 * "Word", "Spell" and "Blank". SetWord picks the mode (sentence word or single spelled letter),
 * fills the matching Text, hides the other one and sizes the Blank underline. BLANK blocks show
 * the underline instead of the text unless blank drawing is asked for. Callers read GetBlockSize
 * for layout, which adds margins to the measured text size. InitOriginPoint must run before
 * MoveToOriginPoint, and SetIsReady fades every active renderer in the block.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Phonics;

namespace Phonics
{
public class CsBlockItm : MonoBehaviour
{
    #region members declaration

    /// <summary>
    /// Shared by all blocks and filled on the first lookup, mapping punctuation characters to
    /// sprite names.
    /// </summary>
    private static Dictionary<string, string> spellSpriteDic = null;

    /// <summary>
    /// Set only by InitOriginPoint; until then MoveToOriginPoint sends the block to (0,0).
    /// </summary>
    private Vector2 orgnLocalPnt = new Vector2( 0f, 0f );
    private Vector2 crntLocalPnt = new Vector2( 0f, 0f );
    
    public const int WORDTYPE_SNTNC = 1;
    public const int WORDTYPE_SPELL = 2;
    /// <summary>
    /// Chooses which child (Word or Spell) SetWord fills and how width and height are measured.
    /// </summary>
    private int wordType = WORDTYPE_SNTNC;

    public QstnObj qstnObj;
    
    public  string word;
    public float fontSize = 40f;
    public float cnttMarginW = 90f;
    public float cnttMarginH = 90f;

    public bool isDone = false;

    protected bool isReady = false;
        
    #endregion

    #region framework methods

    private void Awake()
    {
        // Starts as an empty BLANK question so that code reading qstnObj before SetWord has a
        // value to use.
        qstnObj = new QstnObj( "", QSTNBLOCK_TYPE.BLANK );

        // Requires a child named Blank, while Spell is optional here; the underline stays hidden
        // until SetWord decides.
        transform.Find( "Blank" ).gameObject.SetActive( false );
        if( transform.Find( "Spell" ) != null )
        {
            transform.Find( "Spell" ).gameObject.SetActive( false );
        }

    } //Awake()
    
    /// <summary>
    /// get sprite image name for spell block
    /// </summary>
    private static string GetSpriteNameOfSpell( string s_spell )
    {
        string spriteName = "";

        if( spellSpriteDic == null )
        {
            spellSpriteDic = new Dictionary<string,string>();
            spellSpriteDic.Add( "?",    "ex_question" );
            spellSpriteDic.Add( "!",    "ex_exclamation" );
            spellSpriteDic.Add( "'",    "ex_quot" );
            spellSpriteDic.Add( "\"",   "ex_dblquot" );
            spellSpriteDic.Add( ".",    "ex_dot" );
            spellSpriteDic.Add( ",",    "ex_comma" );
            spellSpriteDic.Add( "`",    "ex_grave" );
        }
        
        // A missing key makes TryGetValue set spriteName to null, which selects the fallback
        // below.
        spellSpriteDic.TryGetValue( s_spell, out spriteName );
        if( spriteName == null )
        {
            spriteName = s_spell;

            // Characters that are unchanged by lowercasing get a prefix: "a" gives "small_a", "A"
            // stays "A", and a digit such as "3" gives "small_3".
            if( s_spell.ToLower() == s_spell )
            {
                spriteName = "small_" + s_spell;
            }
        }

        return spriteName;
    }

    public void InitOriginPoint()
    {
        orgnLocalPnt.x = this.transform.localPosition.x;
        orgnLocalPnt.y = this.transform.localPosition.y;
    }

    public void OutScreen()
    {
        // Keeps the on-screen position before the block is parked off to the side.
        crntLocalPnt.x = this.transform.localPosition.x;
        crntLocalPnt.y = this.transform.localPosition.y;
        
        Vector2 p = new Vector2( 3000f, 0f );
        // Assigning a Vector2 to localPosition also sets z to 0.
        this.transform.localPosition = p;
    }

    public void MoveToOriginPoint()
    {
        // Restores the position saved by InitOriginPoint, with z set to 0.
        Vector2 p = new Vector2( orgnLocalPnt.x, orgnLocalPnt.y );
        this.transform.localPosition = p;
    }

    public void SetIsReady( bool s_flag )
    {
        isReady = s_flag;

        // Without includeInactive, children that are inactive now are skipped and keep their old
        // alpha if shown later.
        Component[]  clrs = gameObject.GetComponentsInChildren<CanvasRenderer>();
        foreach( CanvasRenderer r in clrs )
        {
            Color tmpClr = r.GetColor();

            if( isReady )
            {
                if( qstnObj.blkTp == QSTNBLOCK_TYPE.BLANK )
                {
                    tmpClr.a = 1f;
                }
                else{
                    tmpClr.a = 1f;
                }
            }
            else
            {
                // Not ready means half transparent, ready means fully opaque.
                tmpClr.a = 0.5f;
            }
            r.SetColor( tmpClr ); 
        }


        Component[]  sprs = gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach( SpriteRenderer r in sprs )
        {
            Color tmpClr = r.color;

            if( isReady )
            {
                if( qstnObj.blkTp == QSTNBLOCK_TYPE.BLANK )
                {
                    tmpClr.a = 1f;
                }
                else{
                    tmpClr.a = 1f;
                }
            }
            else
            {
                tmpClr.a = 0.5f;
            }
            r.color = tmpClr;
        }
    }
    
    public bool GetIsReady(){ return isReady; }
    public int GetWordType(){ return wordType; }

    public void SetWord( QstnObj s_Qstn, int s_wordTp, bool s_isBlnkDraw = false ){
        SetWord( s_Qstn.sntnc, s_Qstn.blkTp, s_wordTp, s_isBlnkDraw );
    }
    /// <summary>
    /// The text is written even for BLANK blocks, so its preferred width can still size the
    /// underline.
    /// </summary>
    public void SetWord( string s_word, QSTNBLOCK_TYPE s_blkTp, int s_wordTp = 1, bool s_isBlnkDraw = false )
    {
        this.wordType = s_wordTp;
        this.word = s_word;

        qstnObj = new QstnObj(s_word, s_blkTp);

        switch( wordType )
        {
        case WORDTYPE_SNTNC:
            transform.Find( "Word" ).GetComponent<Text>().text = word;
            if( transform.Find( "Spell" ) != null )
            {
                transform.Find( "Spell" ).gameObject.SetActive( false );
            }
            // For a BLANK block the word shows only when s_isBlnkDraw is true; every other block
            // type always shows it.
            transform.Find( "Word"  ).gameObject.SetActive( s_isBlnkDraw || qstnObj.blkTp != QSTNBLOCK_TYPE.BLANK );

            // The underline's x scale becomes the word width in units, so a 120-wide word gives
            // scale 120.
            Vector3 tmpScale = new Vector3( GetWordWidth(), transform.Find("Blank").localScale.y, 1f );
            transform.Find( "Blank" ).localScale = tmpScale;
            break;
        case WORDTYPE_SPELL:
            // Spell mode needs a Spell child, because this lookup has no null check.
            transform.Find( "Spell" ).GetComponent<Text>().text = s_word;
            if( transform.Find( "Word" ) != null )
            {
                transform.Find( "Word" ).gameObject.SetActive( false );
            }
            transform.Find( "Spell" ).gameObject.SetActive( s_isBlnkDraw || qstnObj.blkTp != QSTNBLOCK_TYPE.BLANK );
            
            // The underline width follows the Spell font size, so font size 40 gives x scale 40.
            tmpScale = new Vector3( ((float)transform.Find("Spell").GetComponent<Text>().fontSize) * (480f/480f), transform.Find("Blank").localScale.y, 1f );
            transform.Find( "Blank" ).localScale = tmpScale;
            // The letter "I" gets a fixed accent color, and every other letter is reset to white,
            // so a reused block does not keep an old color.
            if( s_word.Equals( "I" ) )
            {
                transform.Find( "Spell" ).GetComponent<Text>().color = new Color32( 0xff, 0xef, 0x42, 0xff );
            }
            else
            {
                transform.Find( "Spell" ).GetComponent<Text>().color = Color.white;
            }
            break;
        default:
            break;
        }

        // The underline is the inverse of the drawn text: it shows only for a BLANK block whose
        // word is hidden.
        SetBlankLine( !s_isBlnkDraw && qstnObj.blkTp == QSTNBLOCK_TYPE.BLANK );
        UpdateSize();
    }

    public void SetBlankLine( bool s_flag )
    {
        transform.Find( "Blank" ).gameObject.SetActive( s_flag );
    }

    public void SetBlockMargin( float s_w, float s_h )
    {
        cnttMarginW = s_w;
        cnttMarginH = s_h;

        UpdateSize();
    }

    public void SetWordFontSize( int s_sz )
    {
        fontSize = (float) s_sz;

        if( transform.Find( "Word" ) != null )
        {
            transform.Find("Word").GetComponent<Text>().fontSize = s_sz;
        }

        UpdateSize();
    }


    public void UpdateSize(){
        switch( wordType )
        {
        case WORDTYPE_SNTNC:
            break;
        case WORDTYPE_SPELL:
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Only NORM blocks get the normal color, HINT and BLANK get the accent color, and other block
    /// types keep their current color.
    /// </summary>
    public void SetWordColor( Color s_acntClr, Color s_normClr )
    {
        if( transform.Find( "Word" ) != null ){

            switch( qstnObj.blkTp ){
                case QSTNBLOCK_TYPE.NORM:

                    transform.Find( "Word" ).GetComponent<Text>().color = s_normClr;

                    break;
                case QSTNBLOCK_TYPE.HINT:
                case QSTNBLOCK_TYPE.BLANK:

                    transform.Find( "Word" ).GetComponent<Text>().color = s_acntClr;
                    break;
                default:

                    break;
            }//switch( qType )
        }
    }

    public Vector2 GetBlockSize()
    {
        float w = GetWordWidth();
        float h = GetWordHeight();

        Vector2 ret = new Vector2( 0f, 0f );

        // Max keeps a negative margin from shrinking the block below its text: w=100 with margin
        // 90 gives 190, and with margin -20 gives 100.
        ret.x = Mathf.Max( w + cnttMarginW, w );
        ret.y = Mathf.Max( h + cnttMarginH, h );

        return ret;
    }

    public float GetWordWidth()
    {
        float ret = 0f;

        switch( wordType )
        {
        case WORDTYPE_SNTNC:

            if ( qstnObj.blkTp != QSTNBLOCK_TYPE.SPACE ) {
                // Non-space words are at least 34 wide, so very short words still give a usable
                // target, while SPACE blocks use their real measured width.
                ret = Mathf.Max(34f, transform.Find("Word").GetComponent<Text>().preferredWidth);
            } else {
                ret = transform.Find("Word").GetComponent<Text>().preferredWidth;
            }

            break;
        case WORDTYPE_SPELL:
            // Integer arithmetic truncates: font size 40 gives 28, and font size 45 gives 31
            // rather than 31.5.
            ret = transform.Find( "Spell").GetComponent<Text>().fontSize * 14 / 20;

            break;
        default:
            break;
        }
        
        return ret;
    }

    public float GetWordHeight()
    {
        float ret = 0f;

        switch( wordType )
        {
        case WORDTYPE_SNTNC:
            ret = transform.Find("Word").GetComponent<Text>().preferredHeight;

            break;
        case WORDTYPE_SPELL:
            // In spell mode the height is just the font size as a float, with no text measurement.
            ret = (((float)transform.Find( "Spell" ).GetComponent<Text>().fontSize) * (20f/20f) ) * (480f/480f);

            break;
        default:
            break;
        }

        return ret;
    }
    #endregion
}
}
