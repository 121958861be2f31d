/*
 * Post-processing for the camera this component sits on: it can blur a quarter-size bright pass
 * into a bloom texture, bake three AnimationCurves into a lookup texture for color correction, let
 * a second camera draw glass objects over the frame, and blend the results into the destination
 * through passes of one shared material. Start and every OnRenderImage call create the material
 * and lookup texture if they are missing, and OnDisable destroys both. The final composite pass
 * depends on which of bloom and color correction are enabled.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Custom Bloom")]
public class BloomEffect : MonoBehaviour {
	
	//PUBLIC
	public Shader shader;
	/// <summary>
	/// One material holds every pass used below: pass 1 reads the source first, passes 2 and 3
	/// blur, and passes 0, 4 and 5 composite.
	/// </summary>
	private Material apply;
	//Bloom
	public bool bloomEffectEnabled;
	public bool showBloomPartOnly;
	public float intensity = 0.35f;
	/// <summary>
	/// blurIterX runs shader pass 3 and blurIterY runs pass 2; 0 skips that loop.
	/// </summary>
	public int blurIterX = 1;
	public int blurIterY = 1;
	public float blurStep = 1.0f;
	/// <summary>
	/// Format of the two quarter-size bloom buffers; CheckSupport switches it to RGB565 when the
	/// device supports that format.
	/// </summary>
	private RenderTextureFormat rtFormat = RenderTextureFormat.Default;
	
	//Color Correction
	public bool colorCorrectionEnabled;
	public AnimationCurve redChannel;
	public AnimationCurve greenChannel;
	public AnimationCurve blueChannel;
	public bool updateTextures = true;
	public int curveResolution = 256; //for lut based - bigger better
	/// <summary>
	/// Lookup texture 4 texels high: rows 0, 1 and 2 get the red, green and blue curves as gray
	/// values.
	/// </summary>
	private Texture2D _rgbChannelTex;
	
	//Glass Shader
	public Camera glassCam;
	public Camera innerCam;
	public System.Collections.Generic.List<Renderer> glassRenderers;
	
	// Use this for initialization
	private void Start () {
		FindShaders();
		CreateMaterials ();
		UpdateParameters ();
	}
	
	void FindShaders() {
		if (!shader) shader = Shader.Find("Hidden/Custom Bloom");
	}
	
	void CreateMaterials () {
		if (!apply) {
			// Made once and reused every frame; DontSave keeps it out of saved scenes.
			apply = new Material(shader);
			apply.hideFlags = HideFlags.DontSave; 
		}
		if (!_rgbChannelTex) {
			_rgbChannelTex = new Texture2D(curveResolution, 4, TextureFormat.ARGB32, false);
			_rgbChannelTex.hideFlags = HideFlags.HideAndDontSave; 
			// A fresh texture holds no curve data, so this forces UpdateParameters to bake the
			// curves into it.
			updateTextures = true;
		}
		// Clamp keeps lookups at 0 or 1 from wrapping to the other end of the curve.
		_rgbChannelTex.wrapMode = TextureWrapMode.Clamp;
	}
	
	private bool Supported() {
		return SystemInfo.supportsImageEffects && SystemInfo.supportsRenderTextures && shader.isSupported;
	}
	
	private bool CheckSupport () {
		if (!Supported()){
			// A disabled component no longer gets OnRenderImage calls.
			enabled = false;
			return false;
		}
		rtFormat = SystemInfo.SupportsRenderTextureFormat (RenderTextureFormat.RGB565) ? RenderTextureFormat.RGB565 : RenderTextureFormat.Default;
		return true;
	}
	
	void OnDisable () {
		if (apply) {
			DestroyImmediate(apply);
			apply = null;
		}
		if (_rgbChannelTex) {
			DestroyImmediate(_rgbChannelTex);
			_rgbChannelTex = null;
		}
	}
	
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		CreateMaterials ();
		UpdateParameters ();
		RenderTexture cur = null;
		RenderTexture bloomResult = null;
		RenderTexture glassResult = null;
		RenderTexture blurBuffer = null;
		RenderTexture blurTarget = null;
		//Bloom
		if (bloomEffectEnabled) {
			// Bloom works at a quarter of the source size, e.g. 1280x720 gives 320x180 buffers.
			bloomResult = RenderTexture.GetTemporary (source.width/4, source.height/4, 0, rtFormat);
			blurBuffer = RenderTexture.GetTemporary (source.width/4, source.height/4, 0, rtFormat);
			
			
			//render first pass
			Graphics.Blit (source, bloomResult, apply, 1);
			// These are set after pass 1 has run, so only the blur and composite passes of this
			// frame see the current values.
			apply.SetFloat ("_Indensity", intensity);
			apply.SetFloat ("_Step", blurStep);
			
			//render a couple of times blurred versions 
			cur = bloomResult;
			blurTarget = blurBuffer;
			// Ping-pong: each pass reads cur and writes blurTarget, then they swap so cur holds
			// the newest result. With blurIterY = 1 and blurIterX = 1, the result ends up back in
			// bloomResult.
			for (int i = 0; i < blurIterY; i++) {
				Graphics.Blit (cur, blurTarget, apply, 2);
				RenderTexture rtTemp = cur;
				cur = blurTarget;
				blurTarget = rtTemp;
			}
			for (int i = 0; i < blurIterX; i++) {
				Graphics.Blit (cur, blurTarget, apply, 3);
				RenderTexture rtTemp = cur;
				cur = blurTarget;
				blurTarget = rtTemp;
			}
			
			// cur is one of the two temporaries, which are released only after the composite, so
			// the shader still reads valid data.
			apply.SetTexture("_Bloom", cur);
		}
		
		//color correction
		if (colorCorrectionEnabled) {
			if(_rgbChannelTex){
                _rgbChannelTex.anisoLevel = 0;
            }
            apply.SetTexture("_RgbTex", _rgbChannelTex);
		}
		
		//glass
		if (glassCam){
			// Glass
            foreach (Renderer glassRenderer in glassRenderers)
            {
            	// Each glass renderer gets the unprocessed source frame as its back surface;
            	// Renderer.material gives each one its own material instance.
            	glassRenderer.material.SetTexture( "_BackSurface", source );	
            }
			
			// When a composite pass follows, the glass camera draws into a full-size copy of the
			// source so that pass can read it. Otherwise the source is copied to destination and
			// the glass camera draws straight over it, and no composite runs.
			if(bloomEffectEnabled || colorCorrectionEnabled)
			{
				glassResult = RenderTexture.GetTemporary (source.width, source.height);
				Graphics.Blit(source, glassResult);
				glassCam.targetTexture = glassResult;
			}else{
				// glassResult equals source here, so the release check below skips it.
				glassResult = source;
				Graphics.Blit(source, destination);
				glassCam.targetTexture = destination;
			}
					
			glassCam.Render();
		}else{
			glassResult = source;
		}
		
		//Composite	
		if (bloomEffectEnabled) {
			if(showBloomPartOnly)
			{
				// Shows only the blurred bloom buffer, stretched to full size by Blit.
				Graphics.Blit (cur, destination);
			}else{
				// Pass 4 when color correction is also on, pass 0 for bloom alone.
				Graphics.Blit (glassResult, destination, apply, colorCorrectionEnabled ? 4 : 0); 
			}
			RenderTexture.ReleaseTemporary (bloomResult);
			RenderTexture.ReleaseTemporary (blurBuffer);
		} else if (colorCorrectionEnabled) {
			Graphics.Blit (glassResult, destination, apply, 5);
		} else if (!glassCam) {
			// With no effect and no glass camera the frame is copied unchanged; with a glass
			// camera, destination was already filled above.
			Graphics.Blit (source, destination);
		}
				
		// Only the full-size temporary from the glass path differs from source.
		if(glassResult != source){
			RenderTexture.ReleaseTemporary (glassResult);
		}
		
		// Inner Cam
		if (innerCam){
			// The inner camera renders last, over the finished destination.
			innerCam.targetTexture = destination;
			innerCam.Render();
		}
	}
	
	void UpdateParameters () 
	{		
        // these evaluate the horribly performing animation curves into a lut texture
        if (updateTextures && redChannel != null && greenChannel != null && blueChannel != null) {
            Vector3 p = Vector3.zero;
            float range = curveResolution;
            float invRange = 1.0f / range;
            // Sample spacing is at most 1/256 and smaller when curveResolution exceeds 256, so
            // each texel averages invRange / step samples.
            float step = Mathf.Min(1.0f/256.0f, invRange);
            float stepx = 0.0f;
            int I = 0;
            for (float time = 0.0f; time <= 1.0f; time += step)
            {
                p.x += Mathf.Clamp01(redChannel.Evaluate(time));
                p.y += Mathf.Clamp01(greenChannel.Evaluate(time));
                p.z += Mathf.Clamp01(blueChannel.Evaluate(time));
 
                stepx += step;
                if( stepx >= invRange )
                {
                    // Averages the summed samples: with curveResolution 128, step is 1/256 and
                    // invRange is 1/128, so two samples are summed and scaled by 0.5.
                    p *= step / invRange;
 
                    _rgbChannelTex.SetPixel(I, 0, new Color(p.x,p.x,p.x));
                    _rgbChannelTex.SetPixel(I, 1, new Color(p.y,p.y,p.y));
                    _rgbChannelTex.SetPixel(I, 2, new Color(p.z,p.z,p.z));
                    p = Vector3.zero;
                    I++;
                    stepx = 0.0f;
                }
            }
 
            // Uploads the SetPixel changes so the shader sees them.
            _rgbChannelTex.Apply();               
            updateTextures = false;
        }
	}
}
