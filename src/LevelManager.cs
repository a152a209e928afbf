using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

#pragma warning disable 618

public class LevelManager : MonoBehaviour
{
	public Camera						cam;
	public GameObject					point;
	public GameObject					point2;
	public GameObject					parent;
	public GameObject					pixelObj;
	public GameObject					uiPanel;
	public GameObject					pallet;
	public GameObject					colorObj;
	public GameObject					pausePanel;
	public GameObject					clearPanel;
	public GameObject					savePanel;
	public GameObject					loadingPanel;
	public GameObject					unpickPanel;
	public GameObject					shopPanel;
	public GameObject					zoomInBtn;
	public GameObject					zoomOutBtn;
	public GameObject					resetPixelBtn;
	public GameObject					resetAllPixelBtn;
	public GameObject					magicBtn;
	public GameObject					palletPage;
	public GameObject					pagePoint;

	public UITexture											img;
	private Texture2D											loadTex;
	public UILabel												levelTxt;
	public UILabel												mistakeTxt;

	private bool												isStart;
	private float												pixelSize;
	private float												canvasSizeX;
	private float												canvasSizeY;
	private float												sizeW;
	private float												sizeH;
	private float												size;
	private int													pageNum;
	private bool												isColorDrag;
	private float												moveDis;
	private bool												isMove;
	private bool												isDrag;
	private float												pressTime;
	private float												startDis;
	private float												startSize;
	private bool												isZoom;

	PIXEL[,] pixels = new PIXEL[1, 1 ];
	string path = string.Empty;
	int[] checkCnt = new int[ 1 ];
	bool firstPlay = true;
	List< GameObject> palletBtns = new List<GameObject>( );
	List<GameObject> palletPoints = new List<GameObject>( );
	int selectColor = -1;
	Vector2 startColorDrag = Vector2.zero;
	Vector2 touch1 = Vector2.zero;
	Vector2 touch2 = Vector2.zero;
	Vector2 startPos = Vector2.zero;
	Vector2 targetStartPos = Vector2.zero;
	Index curPixel = new Index( -1, -1 );

	float cameraSize = 1f;

	public UILabel								clearLevelTxt;
	public UILabel								clearGold;
	public UITexture							clearTexture;
	public GameObject							showCloseBtn;
	public GameObject							nextBtn;
	public GameObject							showAdBtn;

	private int									getGold;

	private bool								isPause;
	private bool								isRestart;

	private float								magicTime;
	private float								FullMagicTime = 30f;
	public GameObject							magicTimer;
	public UILabel								magicTimeTxt;
	public UISprite								magicPenPanelBg;

	public GameObject							adBtn;
	public GameObject							magicPenBtn;

	private bool								isUnpick;
	public UILabel								countTxt;
	public UILabel								myGold;

	private bool								isShopOpen;
	private int									showAdType;

	public UISprite								pauseImg;
	public UISprite								backImg;
	public UISprite								continueImg;
	public UISprite								renewImg;
	public UISprite								clearImg;
	public UISprite								back2Img;
	public UISprite								renew2Img;
	public UISprite								nextImg;

	public UISprite								magicTitleImg;
	public UISprite								magicScriptImg;
	public UISprite								magicCancelImg;
	public UISprite								magicWatchImg;

	public UISprite								reviewTitleImg;
	public UISprite								reviewScriptImg;
	public UISprite								reviewYesImg;
	public UISprite								reviewNoImg;

	public UISprite								goldImg;
	public UISprite								showAdTxtImg;	


	public GameObject							reviewPanel;
	private bool								isreview;

	void Start( )
	{
		// The width is still zero only if this scene is entered first, so one-time setup happens
		// here instead of in the menu.
		if ( Vars.screenWid == 0 )
		{			
			// Screen width relative to a 16:9 portrait reference; e.g. a 2:1 tall screen gives
			// 1.778 / 2 = 0.889. Used to scale the UI and to convert touches.
			float target = 16f / 9;
			float screenRatio = ( float )Screen.height / Screen.width;
			Vars.screenWid = target / screenRatio;
			
			Singleton< AudioManager>.Instance.Play( Vars.soundSource.getSnd( "snd_btn" ), 1 );
			Vars.init( );			

			Singleton<AdMobManager>.Instance.Init( );	
			Vars.selectLevel = 1;
		}	

		Vars.manager = GetComponent<LevelManager>( );
		Vars.pool.init( );
		Vars.pool.parent = parent;

		loadingPanel.SetActive( false );
		savePanel.SetActive( false );
		reviewPanel.SetActive( false );
		shopPanel.SetActive( false );

		Singleton<AdMobManager>.Instance.bannerShow_1( );

		setLocale( );

		uiPanel.transform.localScale = new Vector3( Vars.screenWid, 1, 1 );
		pausePanel.transform.localPosition = new Vector2( 0, 0 );
		pausePanel.SetActive( false );
		clearPanel.transform.localPosition = new Vector2( 0, 0 );
		clearPanel.SetActive( false );
		unpickPanel.SetActive( false );

		loadImg();
	}

	void loadImg()
	{
		getGold = 0;

		if( Vars.selectLevel == 0 )
		{
			// Level 0 is not a valid level, so it is replaced by a fixed default.
			Vars.selectLevel = 244;
		}
		Vars.loadImg( Vars.selectLevel );

		// clearLevel is the zero-based level, stored as the last selected level for the active
		// tab.
		Vars.clearLevel = Vars.selectLevel -1;

		if( Vars.tapNum == 1 )
		{
			Debug.Log( "s  Vars.clearLevel : " + Vars.clearLevel );
			Vars.smallSelectNum = Vars.clearLevel;
			PlayerPrefs.SetInt( "smallSelect", Vars.clearLevel );
		}
		else if( Vars.tapNum == 2 )
		{
			Debug.Log( "m  Vars.clearLevel : " + Vars.clearLevel );
			Vars.middleSelectNum = Vars.clearLevel;
			PlayerPrefs.SetInt( "middleSelect", Vars.clearLevel );
		}
		else if( Vars.tapNum == 3 )
		{
			Debug.Log( "l  Vars.clearLevel : " + Vars.clearLevel );
			Vars.largeSelectNum = Vars.clearLevel;
			PlayerPrefs.SetInt( "largeSelect", Vars.clearLevel );
		}

			

		path = Application.persistentDataPath + "/" + Vars.selectLevel + ".PNG";

		makePallet( );

		loadTex = null;
		if( File.Exists( path ) )
		{		
			byte[] bytes = File.ReadAllBytes( path );

			loadTex = new Texture2D( 1, 1 );
			loadTex.LoadImage( bytes );
		}

		magicBtn.SetActive( true );

		makePixel( );

		int sNum = 0;		
		// Finds the first color with unpainted pixels so the palette opens on it; sNum is
		// one-based and stays 0 when everything is painted.
		for( int i = 0; i < checkCnt.Length; ++i )
		{
			if( checkCnt[ i ] != 0 )
			{
				sNum = i + 1;
				break;
			}
		}
		if( sNum > 0 )
		{
			colorBtnClick( palletBtns[ sNum - 1] );

			// Ten colors per palette page, each page 720 units wide.
			pageNum = ( sNum - 1 ) / 10;
			pallet.transform.localPosition = new Vector3( -( pageNum * 720 ), -500, 0 );

			setColorPoint( );
		}

		isStart = true;
		showCloseBtn.SetActive( false );

		cameraSize = 1f;
		cam.orthographicSize = cameraSize;

		loadingPanel.SetActive( false );
	}

	void makePixel( )
	{
		magicTime = 0f;
		magicTimer.SetActive( false );
		img.mainTexture = Vars.img;
		img.MakePixelPerfect( );
		img.enabled = true;

		checkCnt = new int[ Vars.pickColor.Count ];

		foreach( Transform child in parent.transform )
		{
			Destroy( child.gameObject );
		}

		// Fits the image into a 500x600 area using the smaller ratio; e.g. a 20x40 image gives
		// sizeW 25, sizeH 15, so each pixel is 15 units.
		sizeW = ( 500f ) / Vars.img.width;
		sizeH = ( 600f ) / Vars.img.height;

		size = sizeW;
		if( sizeW > sizeH )
		{
			size = sizeH;
		}

		img.width = 2;
		img.height = 2;
		canvasSizeX = Vars.img.width * size / 2;
		canvasSizeY = Vars.img.height * size / 2;
		img.transform.localScale = new Vector3( canvasSizeX, canvasSizeY, 1 );
		// Centers the image horizontally and lifts it 100 units above center; the pixel root
		// shares this origin so grid cell (0,0) sits at its corner.
		img.transform.localPosition = new Vector2( -(Vars.img.width*size) / 2, -(Vars.img.height * size) / 2 + 100 );
		img.color = new Color( 0.3f, 0.3f, 0.3f, 0.4f );

		parent.transform.localPosition = img.transform.localPosition;

		pixelSize = sizeW;
		if( sizeW > sizeH )
		{
			pixelSize = sizeH;
		}

		float startX = 0;
		float startY = 0;


		pixels = new PIXEL[ Vars.img.width, Vars.img.height ];
		for( int x = 0; x < Vars.colors.GetLength( 0 ); ++x )
		{
			for( int y = 0; y < Vars.colors.GetLength( 1 ); ++y )
			{
				if( Vars.colors[ x, y ] != Color.clear )
				{
					// Every non-clear source color must be present in pickColor; IndexOf returns
					// -1 otherwise and the count update would throw.
					int cNum = Vars.pickColor.IndexOf( Vars.colors[ x, y ] );
					// checkCnt holds the number of pixels per color still unpainted; correct()
					// decrements it and the level clears when all reach zero.
					checkCnt[ cNum ]++;

					GameObject item = Vars.pool.getItem( );
					item.GetComponent<UISprite>( ).width = 2;
					item.GetComponent<UISprite>( ).height = 2;
					// Sprites are 2x2 units, so a scale of half the pixel size gives full size;
					// the extra 2% overlap hides seams between neighbors.
					item.transform.localScale = new Vector2( pixelSize * 1.02f / 2, pixelSize * 1.02f / 2 );

					pixels[ x, y ] = item.GetComponent<PIXEL>( );
					pixels[ x, y ].clear( );
					// Pixel numbers shown to the player are one-based, matching the palette labels
					// and the cNum passed back to correct().
					pixels[ x, y ].setInit( cNum + 1, Vars.colors[ x, y ], false );
					item.name = "PIXEL_" + x + "_" + y;
					item.transform.localPosition = new Vector2( startX + x * ( pixelSize ), startY + y * ( pixelSize ) );
				}
			}
		}

		// Restores saved progress: any pixel with nonzero alpha in the saved PNG was painted
		// correctly before.
		if( loadTex != null )
		{
			for( int x = 0; x < Vars.colors.GetLength( 0 ); ++x )
			{
				for( int y = 0; y < Vars.colors.GetLength( 1 ); ++y )
				{
					if( Vars.colors[ x, y ] != Color.clear )
					{
						if( loadTex != null )
						{
							if( loadTex.GetPixel( x, y ).a > 0 )
							{
								pixels[ x, y ].setColorInit( loadTex.GetPixel( x, y ) );
							}
						}
					}
				}
			}
		}
		
		zoomInBtn.GetComponent<UISprite>( ).alpha = 1f;
		zoomInBtn.GetComponent<BoxCollider>( ).enabled = true;

		zoomOutBtn.GetComponent<UISprite>( ).alpha = 1f;
		zoomOutBtn.GetComponent<BoxCollider>( ).enabled = true;
	}

	void makePallet( )
	{
		int max = Vars.pickColor.Count;

		foreach( Transform child in pallet.transform ) 
		{
			Destroy( child.gameObject );
		}

		foreach( Transform child in palletPage.transform ) 
		{
			Destroy( child.gameObject );
		}

		palletBtns.Clear( );
		palletPoints.Clear( );
		int yNum = 0;
		int page = 0;
		for( int i = 0; i < max; ++i )
		{
			GameObject item = NGUITools.AddChild( pallet, colorObj );
			// Buttons sit in rows of five 144 units apart and two rows per page; yNum resets every
			// ten, so yNum / 5 is the row within the page.
			item.transform.localPosition = new Vector2( -288 + ( i % 5 ) * 144 + page * 720, 10 - ( yNum / 5 ) * 100 );
			item.GetComponent<UIButtonMessage>( ).target = gameObject;
			item.GetComponent<UISprite>( ).color = Vars.pickColor[ i ];
			item.transform.Find( "Label" ).GetComponent<UILabel>( ).text = ( i + 1 ).ToString( );
			item.transform.Find( "clear" ).GetComponent<UISprite>( ).enabled = false;
			item.name = "btn_" + i;

			palletBtns.Add( item );

			yNum++;
			if( yNum == 10 )
			{
				yNum = 0;
				page++;
			}
		}

		// Page count rounded up, e.g. 23 colors gives 3 pages. The dots are 40 apart and centered;
		// an even count shifts by half a step.
		int pageCount = ( max - 1 ) / 10 + 1;
		int dotStart = pageCount / 2 * 40;
		if( pageCount % 2 == 0 )
		{
			dotStart -= 20;
		}
		for( int i = 0; i < pageCount; ++i )
		{
			GameObject item = NGUITools.AddChild( palletPage, pagePoint );
			item.transform.localPosition = new Vector2( -dotStart + i * 40, 0 );

			palletPoints.Add( item );
		}
	}

	

	void colorBtnClick( GameObject obj )
	{
		if( magicTime > 0f || selectColor == 99 )
		{
			return;
		}

		curPixel = new Index( -1, -1 );
		Singleton< AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_select"), 1 );

		// Palette buttons are named "btn_<index>", so the text after the first four characters is
		// the zero-based color index.
		selectColor = int.Parse( obj.name.Substring( 4, obj.name.Length - 4 ) );
		for( int i = 0; i < Vars.pickColor.Count; ++i )
		{
			palletBtns[ i ].transform.Find( "select" ).GetComponent<UISprite>( ).enabled = false;
		}
		obj.transform.Find( "select" ).GetComponent<UISprite>( ).enabled = true;

		for( int x = 0; x < pixels.GetLength( 0 ); ++x )
		{
			for( int y = 0; y < pixels.GetLength( 1 ); ++y )
			{
				if( pixels[ x, y ] != null )
				{
					if( !pixels[ x, y ].correct && pixels[ x, y ].color == Vars.pickColor[ selectColor ] )
					{
						pixels[ x, y ].setActive( true );
					}
					else
					{
						pixels[ x, y ].setActive( false );
					}
				}
			}
		}

		mistakeTxt.gameObject.SetActive( true );
		mistakeTxt.transform.Find( "img" ).GetComponent<UISprite>( ).color = Vars.pickColor[ selectColor ];
		mistakeTxt.text = checkCnt[ selectColor ].ToString( );
	}
		
	void Update( )
	{
#if UNITY_EDITOR
		if( Input.GetKeyDown( KeyCode.Alpha0 ) )
		{
			PlayerPrefs.DeleteAll( );
		}

		if (Input.GetKeyDown (KeyCode.Alpha9)) {
			showAdComplete ();
		}
#endif

		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			if( isreview )
			{
				reviewNoClick( );
			}
			else if( isShopOpen )
			{
				closeShopPanel();
			}
			else if( isUnpick )
			{
				unpickCancel( );
			}
			else if( isRestart )
			{
				backToMenu( );
			}
			else if( isPause )
			{
				resumeGame( );
			}
			else
			{
				pauseGame( );
			}
		}

		if( isPause )
		{
			return;
		}

		if( isUnpick )
		{
			return;
		}

		if( magicTime > 0 )
		{
			magicTime -= Time.deltaTime;

			checkMagicTime( );
			if( magicTime <= 0f )
			{
				magicTime = 0f;

				magicCancel( );
			}
		}

		if( Input.GetMouseButtonDown( 0 ) )
		{
			// Maps screen pixels to UI units centered on the screen: 1280 units tall and 720 *
			// screenWid wide.
			float touch1X = ( Input.mousePosition.x - Screen.width / 2 ) * ( 720 * Vars.screenWid / Screen.width );
			float touch1Y = ( Input.mousePosition.y - Screen.height / 2 ) * ( 1280f / Screen.height );
			// A press in the bottom band starts a palette swipe, not a canvas gesture.
			if( touch1Y < -450f )
			{
				isColorDrag = true;
				startColorDrag = new Vector2( touch1X, touch1Y );
			}
		}

		if( Input.GetMouseButton( 0 ) )
		{
			float touch1X = ( Input.mousePosition.x - Screen.width / 2 ) * ( 720 * Vars.screenWid / Screen.width );
			float touch1Y = ( Input.mousePosition.y - Screen.height / 2 ) * ( 1280f / Screen.height );
			touch1 = new Vector2( touch1X, touch1Y );

			if( isColorDrag )
			{
				colorMove( touch1 );
			}
			else if( Input.touchCount < 2 )
			{
				// A zero targetStartPos marks the first frame of a press, when the pan origin and
				// the pressed pixel are captured.
				if( targetStartPos == Vector2.zero )
				{
					targetStartPos = parent.transform.localPosition;
					curPixel = getPixel( touch1 );
				}

				touchMove( touch1 );
			}
			else if( Input.touchCount == 2 )
			{
				isMove = false;
				isDrag = false;
				pressTime = 0f;

				zoom( );
			}
		}

		if( Input.GetMouseButton( 1 ) )
		{
			if( !isColorDrag )
			{
				float touch2X = ( Input.mousePosition.x - Screen.width / 2 ) * ( 720 * Vars.screenWid / Screen.width );
				float touch2Y = ( Input.mousePosition.y - Screen.height / 2 ) * ( 1280f / Screen.height );
				touch2 = new Vector2( touch2X, touch2Y );

				point2.transform.localPosition = touch2;
			}
		}

		if( Input.GetMouseButtonUp( 0 ) )
		{
			if( Input.touchCount < 2 )
			{			
				if( !isRestart )
				{
					// A tap paints only if the press never became a pan or a pinch.
					if( !isMove && !isZoom )
					{
						if( selectColor >= 0 )
						{
							if( curPixel.x >= 0 && curPixel.y >= 0 && pixels[ curPixel.x, curPixel.y ] != null )
							{
								// selectColor doubles as a mode: 100 is the eraser, 99 the magic
								// pen (each pixel takes its own target color), and 0 and up index
								// pickColor.
								if( selectColor == 100 )
								{
									pixels[ curPixel.x, curPixel.y ].reset( );
								}
								else if( selectColor == 99 )
								{
									pixels[ curPixel.x, curPixel.y ].setColor( pixels[ curPixel.x, curPixel.y ].color );
								}
								else
								{
									pixels[ curPixel.x, curPixel.y ].setColor( Vars.pickColor[ selectColor ] );
								}
							}
						}
					}
				}
			}
		}

		// On Android, touchCount reaches zero only after every finger lifts, so all gesture state
		// is cleared here; zero vectors are used as the "unset" mark.
		if( Input.touchCount == 0 )
		{
			if( Application.platform == RuntimePlatform.Android )
			{
				startPos = Vector2.zero;
				targetStartPos = Vector2.zero;
				touch1 = Vector2.zero;
				touch2 = Vector2.zero;
				point2.transform.localPosition = new Vector2( 0, -1000 );
				isMove = false;
				isDrag = false;
				isZoom = false;
				if( isColorDrag )
				{
					colorMoveEnd( );
					isColorDrag = false;
				}
				pressTime = 0f;
				startDis = 0f;
				startSize = 0f;
			}
		}
	}

	void colorMove( Vector2 f )
	{
		moveDis = f.x - startColorDrag.x;
		pallet.transform.localPosition = new Vector3( -( pageNum * 720 ) + moveDis, -500, 0 );
	}

	void colorMoveEnd( )
	{
		// A swipe over 100 units turns one page, clamped to the first and last pages; shorter
		// swipes snap back.
		if( moveDis > 100 )
		{
			pageNum--;
			if( pageNum < 0 )
			{
				pageNum = 0;
			}
		}
		else if( moveDis < -100 )
		{
			pageNum++;
			if( pageNum > palletPoints.Count - 1 )
			{
				pageNum = palletPoints.Count - 1;
			}
		}

		// Any running tween is removed first so two tweens never fight over the position.
		if( pallet.GetComponent<TweenPosition>( ) )
		{
			Destroy( pallet.GetComponent<TweenPosition>( ) );
		}
		TweenPosition tp = pallet.AddComponent<TweenPosition>( );
		tp.from = pallet.transform.localPosition;
		tp.to = new Vector3( -( pageNum * 720 ), -500, 0 );
		tp.duration = 0.3f;
		tp.enabled = true;

		setColorPoint( );
	}

	void setColorPoint( )
	{
		for( var i = 0; i < palletPoints.Count; ++i )
		{
			palletPoints[ i ].GetComponent<UISprite>( ).color = Color.white;
		}
		palletPoints[ pageNum ].GetComponent<UISprite>( ).color = new Color( 1f, 0.5f, 0f, 1f );
	}

	void touchMove( Vector2 pos )
	{
		if( pos.y < -355f )
		{
			return;
		}

		if( startPos == Vector2.zero )
		{
			startPos = pos;
		}
		else
		{
			// Moving over 15 units before a long press turns the gesture into a pan, and it stays
			// one for the rest of the press.
			if( Vector2.Distance( startPos, pos ) > 15f && !isDrag )
			{
				isMove = true;
				pressTime = 0f;
			}

			if( !isRestart )
			{
				if( !isMove )
				{
					pressTime += Time.deltaTime;

					// Holding still for more than 0.15 s starts drag painting, which paints each
					// new cell the finger enters.
					if( pressTime > 0.15f && !isDrag )
					{
						if( selectColor >= 0 )
						{
							isDrag = true;

							curPixel = getPixel( pos );
							if( curPixel.x >= 0 && curPixel.y >= 0 && pixels[ curPixel.x, curPixel.y ] != null )
							{
								if( selectColor == 100 )
								{
									pixels[ curPixel.x, curPixel.y ].reset( );
								}
								else if( selectColor == 99 )
								{
									pixels[ curPixel.x, curPixel.y ].setColor( pixels[ curPixel.x, curPixel.y ].color );
								}
								else
								{
									pixels[ curPixel.x, curPixel.y ].setColor( Vars.pickColor[ selectColor ] );
								}
							}
						}
					}
				}
			}
		}

		if( isMove )
		{
			// Pan distance is scaled by the ortho size so that, when zoomed in, the image follows
			// the finger.
			move( targetStartPos - ( ( startPos - pos ) * cameraSize ) );
		}

		if( isDrag )
		{
			Index pIndex = getPixel( pos );
			if( curPixel.x != pIndex.x || curPixel.y != pIndex.y )
			{
				curPixel = pIndex;
				if( curPixel.x >= 0 && curPixel.y >= 0 && pixels[ curPixel.x, curPixel.y ] != null )
				{
					if( selectColor == 100 )
					{
						pixels[ curPixel.x, curPixel.y ].reset( );
					}
					else if( selectColor >= 0 )
					{
						if( selectColor == 99 )
						{
							pixels[ curPixel.x, curPixel.y ].setColor( pixels[ curPixel.x, curPixel.y ].color );
						}
						else
						{
							pixels[ curPixel.x, curPixel.y ].setColor( Vars.pickColor[ selectColor ] );
						}
					}
				}
			}
		}
	}

	public void correct( int cNum )
	{
		// cNum is one-based, so the counter sits at index cNum - 1.
		checkCnt[ cNum - 1 ]--;
		mistakeTxt.text = checkCnt[ cNum - 1 ].ToString( );

		if( checkCnt[ cNum - 1 ] == 0 )
		{
			mistakeTxt.gameObject.SetActive( false );
		}

		if( checkCnt[ cNum - 1 ] == 0 )
		{
			palletBtns[ cNum - 1 ].GetComponent<BoxCollider>( ).enabled = false;
			palletBtns[ cNum - 1 ].transform.Find( "Label" ).GetComponent<UILabel>( ).text = string.Empty;
			palletBtns[ cNum - 1 ].transform.Find( "clear" ).GetComponent<UISprite>( ).enabled = true;
			palletBtns[ cNum - 1 ].transform.Find( "select" ).GetComponent<UISprite>( ).enabled = false;

			// Keeps the magic pen active when one color is finished; otherwise the finished color
			// is deselected.
			if( selectColor != 99 )
			{
				selectColor = -1;
			}
		}

		int c = 0;

		for( int i = 0; i < checkCnt.Length; ++i )
		{
			c += checkCnt[ i ];
		}
		// All counters at zero means the whole picture is done.
		if( c == 0 )
		{
			// isStart is false while the next level loads, so a completion then skips analytics
			// and the gesture reset.
			if( isStart )
			{
				SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("STITCH_CLEAR", "LEVEL " + Vars.selectLevel.ToString(), "1", 1);

				clearGame( );

				startPos = Vector2.zero;
				targetStartPos = Vector2.zero;
				touch1 = Vector2.zero;
				touch2 = Vector2.zero;
				point2.transform.localPosition = new Vector2( 0, -1000 );
				isMove = false;
				isDrag = false;
				pressTime = 0f;
				startDis = 0f;
				startSize = 0f;
			}
			else
			{
				clearGame( );
			}
		}
	}

	void move( Vector2 pos )
	{
		if( isZoom || isRestart )
		{
			return;
		}

		// Restricts the root offset to between -2 and 0 times the half canvas size, so part of the
		// image always stays in view.
		if( pos.x > -canvasSizeX + canvasSizeX )
		{
			pos.x = -canvasSizeX + canvasSizeX;
		}
		if( pos.x < -canvasSizeX - canvasSizeX )
		{
			pos.x = -canvasSizeX - canvasSizeX;
		}
		if( pos.y > -canvasSizeY + canvasSizeY )
		{
			pos.y = -canvasSizeY + canvasSizeY;
		}
		if( pos.y < -canvasSizeY - canvasSizeY )
		{
			pos.y = -canvasSizeY - canvasSizeY;
		}

		parent.transform.localPosition = pos;
		img.transform.localPosition = parent.transform.localPosition;
	}
		
	void zoom( )
	{
		isZoom = true;
		isMove = false;
		isDrag = false;

		Touch touchZero = Input.GetTouch(0);
		Touch touchOne = Input.GetTouch(1);

		float nowDis = Vector2.Distance( touchZero.position, touchOne.position );
		if( startSize == 0f )
		{
			startSize = cameraSize;
		}
		if( startDis == 0f )
		{
			startDis = nowDis;
		}
		// Each 1200 screen pixels of pinch change the ortho size by 1; spreading fingers lowers
		// the size, which zooms in.
		float sizeChange = ( nowDis - startDis ) / 1200f;

		cameraSize = startSize - sizeChange;

		// Maximum zoom is pixelSize / 100, e.g. 0.15 when pixels are 15 units; 1 is the full view.
		if( cameraSize < pixelSize / 100f )
		{
			cameraSize = pixelSize / 100f;
			zoomInBtn.GetComponent<UISprite>( ).alpha = 0.5f;
			zoomInBtn.GetComponent<BoxCollider>( ).enabled = false;
		}
		else
		{
			zoomInBtn.GetComponent<UISprite>( ).alpha = 1f;
			zoomInBtn.GetComponent<BoxCollider>( ).enabled = true;
		}
		if( cameraSize > 1f )
		{
			cameraSize = 1f;
			zoomOutBtn.GetComponent<UISprite>( ).alpha = 0.5f;
			zoomOutBtn.GetComponent<BoxCollider>( ).enabled = false;
		}
		else
		{
			zoomOutBtn.GetComponent<UISprite>( ).alpha = 1f;
			zoomOutBtn.GetComponent<BoxCollider>( ).enabled = true;
		}
		cam.orthographicSize = cameraSize;
		// The guide image fades as you zoom in: alpha 0.4 at size 1, 0 at size 0.6 and below.
		img.alpha = cameraSize - 0.6f;
	}

	void zoomIn( )
	{
		if( cameraSize <= pixelSize / 100f )
		{
			return;
		}

		Singleton< AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1 );

		zoomOutBtn.GetComponent<UISprite>( ).alpha = 1f;
		zoomOutBtn.GetComponent<BoxCollider>( ).enabled = true;

		// Button zoom steps 0.1 per press and tweens the camera over 0.2 s.
		cameraSize -= 0.1f;
		if( cameraSize < pixelSize / 100f )
		{
			cameraSize = pixelSize / 100f;
			zoomInBtn.GetComponent<UISprite>( ).alpha = 0.5f;
			zoomInBtn.GetComponent<BoxCollider>( ).enabled = false;
		}

		if( cam.gameObject.GetComponent<TweenOrthoSize>( ) )
		{
			Destroy( cam.gameObject.GetComponent<TweenOrthoSize>( ) );
		}
		TweenOrthoSize to = cam.gameObject.AddComponent<TweenOrthoSize>( );
		to.from = cam.orthographicSize;
		to.to = cameraSize;
		to.duration = 0.2f;
		to.enabled = true;

		img.alpha = cameraSize - 0.6f;
	}

	void zoomOut( )
	{
		if( cameraSize >= 1f )
		{
			return;
		}
			
		Singleton< AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1 );

		zoomInBtn.GetComponent<UISprite>( ).alpha = 1f;
		zoomInBtn.GetComponent<BoxCollider>( ).enabled = true;

		cameraSize += 0.1f;
		if( cameraSize >= 1f )
		{
			cameraSize = 1f;
			zoomOutBtn.GetComponent<UISprite>( ).alpha = 0.5f;
			zoomOutBtn.GetComponent<BoxCollider>( ).enabled = false;
		}

		if( cam.gameObject.GetComponent<TweenOrthoSize>( ) )
		{
			Destroy( cam.gameObject.GetComponent<TweenOrthoSize>( ) );
		}
		TweenOrthoSize to = cam.gameObject.AddComponent<TweenOrthoSize>( );
		to.from = cam.orthographicSize;
		to.to = cameraSize;
		to.duration = 0.2f;
		to.enabled = true;

		img.alpha = cameraSize - 0.6f;
	}

	void zoomReset( )
	{
		zoomInBtn.GetComponent<UISprite>( ).alpha = 1f;
		zoomInBtn.GetComponent<BoxCollider>( ).enabled = true;
		zoomOutBtn.GetComponent<UISprite>( ).alpha = 1f;
		zoomOutBtn.GetComponent<BoxCollider>( ).enabled = true;

		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1 );


		if( parent.transform.localPosition == new Vector3( -( img.width / 2 ), -( img.height / 2 ) + 100, 0 ) )
		{
			
		}
		else
		{
			if( parent.gameObject.GetComponent<TweenPosition>( ) )
			{
				Destroy( parent.gameObject.GetComponent<TweenPosition>( ) );
			}
			TweenPosition tp = parent.gameObject.AddComponent<TweenPosition>( );
			tp.from = parent.transform.localPosition;
			tp.to = new Vector3( -( Vars.img.width*size ) / 2, -( Vars.img.height * size ) / 2 + 100, 0 );
			tp.duration = 0.3f;

			if( img.gameObject.GetComponent<TweenPosition>( ) )
			{
				Destroy( img.gameObject.GetComponent<TweenPosition>( ) );
			}
			TweenPosition tp2 = img.gameObject.AddComponent<TweenPosition>( );
			tp2.from = img.transform.localPosition;
			tp2.to = new Vector3( -( Vars.img.width*size ) / 2, -( Vars.img.height * size ) / 2 + 100, 0 );
			tp2.duration = 0.3f;
		}


		cameraSize = 1f;
		img.alpha = cameraSize - 0.6f;

		if( cam.gameObject.GetComponent<TweenOrthoSize>( ) )
		{
			Destroy( cam.gameObject.GetComponent<TweenOrthoSize>( ) );
		}
		TweenOrthoSize to = cam.gameObject.AddComponent<TweenOrthoSize>( );
		to.from = cam.orthographicSize;
		to.to = cameraSize;
		to.duration = 0.3f;
		to.enabled = true;


		zoomOutBtn.GetComponent<UISprite>( ).alpha = 0.5f;
		zoomOutBtn.GetComponent<BoxCollider>( ).enabled = false;
	}

	Index getPixel( Vector2 _f )
	{
		// The band below y = -355 belongs to the palette, so touches there never hit a pixel.
		if( _f.y < -355f )
		{
			return new Index( -1, -1 );
		}

		int x = -1;
		int y = -1;

		// Converts a touch in 720-wide UI units to grid space: scale by the current ortho size,
		// then subtract the pixel root's offset. E.g. touch (0,0) at size 1 with the root at
		// (-250,-200) maps to (250,200), which is cell (10,8) when pixelSize is 25.
		Vector2 mPos = _f * cameraSize - new Vector2( parent.transform.localPosition.x, parent.transform.localPosition.y );

		// Casting truncates toward zero, so an offset between -1 and 0 pixel widths also yields 0;
		// only the explicit bounds check below rejects the rest.
		x = ( int )( mPos.x / pixelSize );
		y = ( int )( mPos.y / pixelSize );

		if( x < 0 || y < 0 || x > Vars.img.width - 1 || y > Vars.img.height - 1 )
		{
			return new Index( -1, -1 );
		}

		return new Index( x, y );
	}

	void resetPixel( )
	{
		Singleton< AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1 );

		for( int i = 0; i < Vars.pickColor.Count; ++i )
		{
			palletBtns[ i ].transform.Find( "select" ).GetComponent<UISprite>( ).enabled = false;
		}
		resetPixelBtn.transform.Find( "select" ).GetComponent<UISprite>( ).enabled = true;
		selectColor = 100;

		for( int x = 0; x < pixels.GetLength( 0 ); ++x )
		{
			for( int y = 0; y < pixels.GetLength( 1 ); ++y )
			{
				if( pixels[ x, y ] != null )
				{
					pixels[ x, y ].setActive( false );
				}
			}
		}
	}

	void clearGame()
	{
		// isRestart blocks painting, panning and pausing until touchReset clears it.
		isRestart = true;

		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_clear"), 1 );

		cameraSize = 1f;

		if( cam.gameObject.GetComponent<TweenOrthoSize>( ) )
		{
			Destroy( cam.gameObject.GetComponent<TweenOrthoSize>( ) );
		}
		TweenOrthoSize to = cam.gameObject.AddComponent<TweenOrthoSize>( );
		to.from = cam.orthographicSize;
		to.to = cameraSize;
		to.duration = 0.5f;

		if( parent.transform.localPosition == new Vector3( -( img.width / 2 ), -( img.height / 2 ) + 100, 0 ) )
		{
			
		}
		else
		{
			if( parent.gameObject.GetComponent<TweenPosition>( ) )
			{
				Destroy( parent.gameObject.GetComponent<TweenPosition>( ) );
			}
			TweenPosition tp = parent.gameObject.AddComponent<TweenPosition>( );
			tp.from = parent.transform.localPosition;
			tp.to = new Vector3( -( Vars.img.width*size ) / 2, -( Vars.img.height * size ) / 2 + 100, 0 );
			tp.duration = 0.5f;

			if( img.gameObject.GetComponent<TweenPosition>( ) )
			{
				Destroy( img.gameObject.GetComponent<TweenPosition>( ) );
			}
			TweenPosition tp2 = img.gameObject.AddComponent<TweenPosition>( );
			tp2.from = img.transform.localPosition;
			tp2.to = new Vector3( -( Vars.img.width*size ) / 2, -( Vars.img.height * size ) / 2 + 100, 0 );
			tp2.duration = 0.5f;
		}

		img.alpha = cameraSize - 0.4f;

		saveTexture( );

		// While the next level is loading, the result is shown right away; during play it waits 1
		// s so the zoom-out tween can finish.
		if (!isStart) {
			clear();
		} else {
			Invoke ("clear", 1f);
		}
	}

	void clear()
	{
		Debug.Log ("clear tap:" + Vars.tapNum);
		// Vars.clearLevels is indexed by level minus one; a nonzero entry means the level was
		// cleared before, so coins are only granted on the first clear.
		if (Vars.clearLevels [Vars.selectLevel - 1] == 0) {
			Debug.Log ("new clear");
			Vars.saveClear (Vars.selectLevel);
			clearGold.gameObject.SetActive (true);

			if (Vars.tapNum == 1) {
				getGold = 5;
			} else if (Vars.tapNum == 2) {
				getGold = 10;
			} else if (Vars.tapNum == 3) {
				getGold = 20;
			}
				
			clearGold.text = "+" + getGold;
			Vars.gold += getGold;
			PlayerPrefs.SetInt ("gold", Vars.gold);
		} else {
			clearGold.gameObject.SetActive (false);
		}

		if (Singleton<AdMobManager>.Instance.isRewardAdsReady()) {
			showAdBtn.SetActive (true);
		} else {
			showAdBtn.SetActive (false);
		}
		magicCancel ();
		magicBtn.SetActive (false);

		Texture2D rTex = Resources.Load<Texture2D> ("LEVEL/" + Vars.selectLevel);
		clearTexture.mainTexture = rTex;

		int imgSize = 0;
		if (rTex.width > rTex.height) {
			imgSize = rTex.width;
		} else {
			imgSize = rTex.height;
		}

		float size = 512f / imgSize;

		// Fits the preview into 512 units, rounding each side up to an even number.
		clearTexture.width = ( int )( rTex.width * size ) + ( ( int )( rTex.width * size ) ) % 2;
		clearTexture.height = ( int )( rTex.height * size ) + ( ( int )( rTex.height * size ) ) % 2;

		clearPanel.SetActive (true);


		nextBtn.GetComponent<UISprite> ().alpha = 1f;
		nextBtn.GetComponent<BoxCollider> ().enabled = true;

		// The Next button is disabled when this level is the last in its tab's list.
		if (Vars.tapNum == 1) {	
			int count = Vars.smallList.IndexOf (Vars.smallSelectNum);
			if (count == Vars.smallList.Count - 1) {
				nextBtn.GetComponent<UISprite> ().alpha = 0.5f;
				nextBtn.GetComponent<BoxCollider> ().enabled = false;
			} 
		} else if (Vars.tapNum == 2) {	
			int count = Vars.middleList.IndexOf (Vars.middleSelectNum);
			if (count == Vars.middleList.Count - 1) {
				nextBtn.GetComponent<UISprite> ().alpha = 0.5f;
				nextBtn.GetComponent<BoxCollider> ().enabled = false;
			}
		} else if (Vars.tapNum == 3) {	
			int count = Vars.largeList.IndexOf (Vars.largeSelectNum);
			if (count == Vars.largeList.Count - 1) {
				nextBtn.GetComponent<UISprite> ().alpha = 0.5f;
				nextBtn.GetComponent<BoxCollider> ().enabled = false;
			}
		}
	}

	void pauseGame()
	{
		if (!isStart || isRestart) {
			return;
		} else {
			Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);
			Singleton<AdMobManager>.Instance.bannerShow_2 ();
			isPause = true;

			pausePanel.SetActive (true);
		}
	}

	void resumeGame()
	{
		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);
		Singleton<AdMobManager>.Instance.bannerShow_1 ();
		pausePanel.SetActive (false);

		// Input stays blocked for 0.3 s so the closing tap doesn't paint.
		Invoke ("touchReset", .3f);
	}

	void replayGame()
	{
		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);
		// Deleting the saved PNG makes loadImg rebuild the level blank.
		if( File.Exists( path ) )
		{
			File.Delete( path );
		}

		pausePanel.SetActive( false );
		clearPanel.SetActive( false );

		loadingPanel.SetActive( true );

		Invoke( "touchReset", .3f );

		for( int x = 0; x < Vars.colors.GetLength( 0 ); ++x )
		{
			for( int y = 0; y < Vars.colors.GetLength( 1 ); ++y )
			{
				if( pixels[ x, y ] != null )
				{
					Vars.pool.setItem( pixels[ x, y ].gameObject );
				}
			}
		}

		// In tab 1 an interstitial plays every second restart; other tabs play one every time. The
		// 0.3 s delay gives the ad time to show before loading.
		if (Vars.tapNum == 1) {
			Vars.playTime++;

			if (Vars.playTime >= 2) {
				Singleton<AdMobManager>.Instance.ShowInterstitialAd();
				Vars.playTime = 0;
				Invoke ("loadImg", 0.3f);
			} else {
				Singleton<AdMobManager> .Instance.bannerShow_1 ();
				loadImg ();
			}	
		} else {
			Singleton<AdMobManager>.Instance.ShowInterstitialAd();
			Vars.playTime = 0;
			Invoke( "loadImg", 0.3f );
		}

		PlayerPrefs.SetInt ("playTime", Vars.playTime);
	}

	void nextGame()
	{
		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);

		isStart = false;
		cameraSize = 1f;
		Vars.selectLevel += 1;

		if (Vars.tapNum == 1) {		
			int count = Vars.smallList.IndexOf (Vars.smallSelectNum);
			// Tab lists hold zero-based levels; the next entry plus one gives the one-based level.
			Vars.selectLevel = Vars.smallList [count + 1] + 1;
		}
		if (Vars.tapNum == 2) {		
			int count = Vars.middleList.IndexOf (Vars.middleSelectNum);
			Vars.selectLevel = Vars.middleList [count + 1] + 1;
		}
		if (Vars.tapNum == 3) {		
			int count = Vars.largeList.IndexOf (Vars.largeSelectNum);
			Vars.selectLevel = Vars.largeList [count + 1] + 1;
		}
			
		Invoke( "touchReset", 0.3f );
		clearPanel.SetActive( false );

		for( int x = 0; x < Vars.colors.GetLength( 0 ); ++x )
		{
			for( int y = 0; y < Vars.colors.GetLength( 1 ); ++y )
			{
				if( pixels[ x, y ] != null )
				{
					Vars.pool.setItem( pixels[ x, y ].gameObject );
				}
			}
		}
			
		int reviewCount = PlayerPrefs.GetInt ("review");
		reviewCount++;
		PlayerPrefs.SetInt ("review", reviewCount);

		// The review prompt appears on the 5th and 20th "next" press unless it was accepted
		// before.
		if (reviewCount == 5 || reviewCount == 20) {
			showReview ();
		} else {
			loadingPanel.SetActive( true );
			Invoke( "next", 0.1f );
		}			
	}


	void next()
	{
		if (Vars.tapNum == 1) {
			Vars.playTime++;

			if (Vars.playTime >= 2) {
				Singleton<AdMobManager>.Instance.ShowInterstitialAd();
				Vars.playTime = 0;
				Invoke ("loadImg", 0.3f);
			} else {
				Singleton<AdMobManager> .Instance.bannerShow_1 ();
				loadImg ();
			}	
		} else {
			Singleton<AdMobManager>.Instance.ShowInterstitialAd();
			Vars.playTime = 0;
			Invoke( "loadImg", 0.3f );
		}

		PlayerPrefs.SetInt ("playTime", Vars.playTime);
	}

	void showImg()
	{
		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);
		showCloseBtn.SetActive( true );
		clearPanel.transform.localPosition = new Vector2( -2000, 0 );
	}

	void hideImg()
	{
		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);

		showCloseBtn.SetActive( false );
		clearPanel.transform.localPosition = new Vector2( 0, 0 );
	}

	void touchReset()
	{
		isPause = false;
		isRestart = false;
	}

	void home()
	{
		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);

		saveTexture( );

		backToMenu( );
	}

	void backToMenu()
	{
		for( int x = 0; x < Vars.colors.GetLength( 0 ); ++x )
		{
			for( int y = 0; y < Vars.colors.GetLength( 1 ); ++y )
			{
				if( pixels[ x, y ] != null )
				{
					Vars.pool.setItem( pixels[ x, y ].gameObject );
				}
			}
		}

		Singleton<AdMobManager>.Instance.ShowInterstitialAd();

		savePanel.SetActive( true );
		SceneManager.LoadScene( "MAIN" );
	}

	void saveTexture( )
	{
		// Only correctly painted pixels keep their color; all others are saved as clear, matching
		// the alpha test used when loading.
		Texture2D savePic = new Texture2D( pixels.GetLength( 0 ), pixels.GetLength( 1 ), TextureFormat.ARGB32, true );

		for( int x = 0; x < pixels.GetLength( 0 ); ++x )
		{
			for( int y = 0; y < pixels.GetLength( 1 ); ++y )
			{
				if( pixels[ x, y ] == null )
				{
					savePic.SetPixel( x, y, Color.clear );
				}
				else if( pixels[ x, y ].correct )
				{
					savePic.SetPixel( x, y, pixels[ x, y ].color );
				}
				else
				{
					savePic.SetPixel( x, y, Color.clear );
				}
			}
		}
			
		savePic.Apply( );
		byte[] bytes = savePic.EncodeToPNG( );
		Destroy( savePic );
		File.WriteAllBytes( path, bytes );
	}

	/// <summary>
	/// Saving on pause keeps progress if the app is closed in the background.
	/// </summary>
	void OnApplicationPause( bool yn )
	{
		if( yn )
		{
			saveTexture( );
		}
	}

	void magicPenClick()
	{
		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);

		isUnpick = true;
		unpickPanel.SetActive( true );
		unpickPanel.transform.Find( "myGoldTxt" ).GetComponent<UILabel>( ).text = Vars.gold.ToString( );

		if( Vars.gold >= 100 )
		{
			magicPenBtn.GetComponent<UISprite>( ).alpha = 1f;
			magicPenBtn.GetComponent<BoxCollider>( ).enabled = true;
		}
		else
		{
			magicPenBtn.GetComponent<UISprite>( ).alpha = 0.7f;
			magicPenBtn.GetComponent<BoxCollider>( ).enabled = false;
		}

		if( Singleton<AdMobManager>.Instance.isRewardAdsReady( ) )
		{
			magicPenPanelBg.height = 435;
			adBtn.SetActive( true );
		}
		else
		{
			magicPenPanelBg.height = 320;
			adBtn.SetActive( false );
		}
	}

	void adBtnEnable()
	{
		magicPenPanelBg.height = 435;
		adBtn.SetActive( true );
	}

	void showRewardAd()
	{
		magicPenPanelBg.height = 320;
		adBtn.SetActive( false );

		showAdShop ();
	}

	public void setGold()
	{
		unpickPanel.transform.Find( "myGoldTxt" ).GetComponent<UILabel>( ).text = Vars.gold.ToString( );
	}

	void unpickYes()
	{
		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);
			
		isUnpick = false;
		unpickPanel.SetActive( false );

		// Gold is checked again here since the balance may have changed while the panel was open.
		if( Vars.gold >= 100 )
		{
			Vars.gold -= 100;
			PlayerPrefs.SetInt("gold", Vars.gold);

			magicPen( );
		}
	}

	void unpickCancel()
	{
		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);
		Singleton<AdMobManager>.Instance.bannerShow_1( );
		isUnpick = false;
		unpickPanel.SetActive( false );
	}

	void magicPen()
	{
		for( int i = 0; i < Vars.pickColor.Count; ++i )
		{
			palletBtns[ i ].transform.Find( "select" ).GetComponent<UISprite>( ).enabled = false;
		}
		selectColor = 99;
		mistakeTxt.gameObject.SetActive( false );
		magicBtn.SetActive( false );
		Singleton<AdMobManager>.Instance.bannerShow_1( );

		StartCoroutine( timerCount( ) );
	}

	/// <summary>
	/// A 3-2-1 countdown comes before the timer starts; colorBtnClick is ignored from the countdown
	/// (selectColor 99) until the timer ends.
	/// </summary>
	IEnumerator timerCount()
	{
		countTxt.enabled = true;
		countTxt.text = "3";
		yield return new WaitForSeconds( 1f );
		countTxt.text = "2";
		yield return new WaitForSeconds( 1f );
		countTxt.text = "1";
		yield return new WaitForSeconds( 1f );
		countTxt.enabled = false;

		magicTimer.SetActive( true );
		magicTimer.GetComponent<UISprite>( ).fillAmount = 1f;
		magicTime = FullMagicTime;
	}

	void magicCancel()
	{
		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);

		magicTime = 0f;
		magicTimer.SetActive( false );

		selectColor =  - 1;

		magicBtn.SetActive( true );
	}

	void checkMagicTime()
	{
		// The fill drains from 1 to 0 over the 30 s duration.
		magicTimer.GetComponent<UISprite>( ).fillAmount = magicTime / FullMagicTime;

		magicTimeTxt.text = ( ( int )( magicTime ) ).ToString( );
	}

	void showShopPanel()
	{
		isShopOpen = true;
		shopPanel.SetActive( true );
		shopPanel.SendMessage( "init" );
		myGold.text = Vars.gold.ToString( );
	}

	void closeShopPanel()
	{
		Singleton<AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);

		isShopOpen = false;
		shopPanel.SetActive( false );
		// Closing the shop brings back the magic pen panel it was opened from.
		isUnpick = true;
		unpickPanel.SetActive( true );
	}

	public void showAdClear( )
	{
		showAdBtn.SetActive( false );
		showAdType = 1;
		Singleton<AdMobManager>.Instance.unityAdsShow( );
	}

	public void showAdShop( )
	{
		showAdType = 2;
		Singleton<AdMobManager>.Instance.unityAdsShow( );
	}

	void showAdComplete( )
	{
		Debug.Log( "getgold : " + getGold );
		// Type 1 adds 50 coins to the clear reward shown; type 2 adds 50 from the shop.
		if( showAdType == 1 )	//clear
		{
			clearGold.gameObject.SetActive( true );
			getGold += 50;
			clearGold.text = "+" + getGold;

			Vars.gold += 50;
			PlayerPrefs.SetInt("gold", Vars.gold);
		}
		else if( showAdType == 2 )	//shop
		{
			Vars.gold += 50;
			PlayerPrefs.SetInt("gold", Vars.gold);

		}
		setGold( );
		if( Vars.gold >= 100 )
		{
			magicPenBtn.GetComponent<UISprite>( ).alpha = 1f;
			magicPenBtn.GetComponent<BoxCollider>( ).enabled = true;
		}
		else
		{
			magicPenBtn.GetComponent<UISprite>( ).alpha = 0.7f;
			magicPenBtn.GetComponent<BoxCollider>( ).enabled = false;
		}
	}

	void showAdCancel( )
	{

	}
		
	void setLocale()
	{
		// Sprite names carry the country code, so each localized sprite must exist in the atlas.
		pauseImg.spriteName = "pause_" + Vars.countryCode;
		pauseImg.MakePixelPerfect ( );

		backImg.spriteName = "home_" + Vars.countryCode;
		backImg.MakePixelPerfect ( );

		continueImg.spriteName = "continue_" + Vars.countryCode;
		continueImg.MakePixelPerfect ( );

		renewImg.spriteName = "renew_" + Vars.countryCode;
		renewImg.MakePixelPerfect ( );

		clearImg.spriteName = "clear_" + Vars.countryCode;
		clearImg.MakePixelPerfect ( );

		back2Img.spriteName = "home_" + Vars.countryCode;
		back2Img.MakePixelPerfect ( );

		renew2Img.spriteName = "renew_" + Vars.countryCode;
		renew2Img.MakePixelPerfect ( );

		nextImg.spriteName = "next_" + Vars.countryCode;
		nextImg.MakePixelPerfect ( );


		magicTitleImg.spriteName = "magicpencil_" + Vars.countryCode;
		magicTitleImg.MakePixelPerfect ( );

		magicScriptImg.spriteName = "magicpencil_howto_" + Vars.countryCode;
		magicScriptImg.MakePixelPerfect ( );

		magicCancelImg.spriteName = "cancel_" + Vars.countryCode;
		magicCancelImg.MakePixelPerfect ( );

		magicWatchImg.spriteName = "yes_" + Vars.countryCode;
		magicWatchImg.MakePixelPerfect ( );


		reviewTitleImg.spriteName = "review01_" + Vars.countryCode;
		reviewTitleImg.MakePixelPerfect ( );

		reviewScriptImg.spriteName = "review02_" + Vars.countryCode;
		reviewScriptImg.MakePixelPerfect ( );

		reviewYesImg.spriteName = "yes_" + Vars.countryCode;
		reviewYesImg.MakePixelPerfect ( );

		reviewNoImg.spriteName = "no_" + Vars.countryCode;
		reviewNoImg.MakePixelPerfect ( );

		goldImg.spriteName = "gold_" + Vars.countryCode;
		goldImg.MakePixelPerfect ( );

		showAdTxtImg.spriteName = "watchad_" + Vars.countryCode;
		showAdTxtImg.MakePixelPerfect ( );
	}


	private void showReview()
	{
		int isShowReview = PlayerPrefs.GetInt ("isShowReview");
		if (isShowReview < 1) {
			isreview = true;
			reviewPanel.SetActive (true);
		} else {
			loadingPanel.SetActive( true );
			Invoke( "next", 0.1f );
		}
	}

	private void reviewYesClick()
	{
		PlayerPrefs.SetInt ("isShowReview", 1);

		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);
		isreview = false;
		reviewPanel.SetActive (false);
		Application.OpenURL("market://details?id=com.lormelin.coloring_artbook");
		loadingPanel.SetActive( true );
		Invoke( "next", 0.1f );
	}

	private void reviewNoClick()
	{
		Singleton< AudioManager >.Instance.Play( Vars.soundSource.getSnd("snd_btn"), 1);
		isreview = false;
		reviewPanel.SetActive (false);
		loadingPanel.SetActive( true );
		Invoke( "next", 0.1f );
	}
}
