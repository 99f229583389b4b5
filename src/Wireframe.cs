/*
 * Draws an object either as a wireframe or with a flickering glitch shader, chosen once in Start
 * by isGlitch. In wireframe mode, Start gives the mesh renderer a flat background material and
 * copies each triangle's corners into a flat array. OnRenderObject then draws every triangle edge
 * with GL lines over that background. In glitch mode, Start saves the original shaders and
 * switches to a glitch shader. Update then alternates between glitch and original shaders, either
 * every frame or after random delays, and randomizes shader parameters while glitching.
 */
using UnityEngine;

[System.Serializable]
public class Wireframe : MonoBehaviour
{
    /// <summary>
    /// Read in Start, which sets up only the chosen mode, so the other mode's fields stay unset.
    /// </summary>
    public bool isGlitch = false;
    public bool randomGlitch = false;
    public bool allMaterials = false;
    /// <summary>
    /// Used only with randomGlitch; elements 0 and 1 bound the random delay, in seconds, between
    /// toggles.
    /// </summary>
    public float[] glitchRate;
    public Color lineColor;
    public Color backgroundColor;
    /// <summary>
    /// These three flags are spliced into the background shader source in Start, so they take
    /// effect only at startup.
    /// </summary>
    public bool ZWrite = true;
    public bool AWrite = true;
    public bool blend = true;

    /// <summary>
    /// Triangle corners in mesh-local space, three consecutive entries per triangle.
    /// </summary>
    private Vector3[] lines; 
    private UnityScript.Lang.Array linesArray;
    private Material lineMaterial;
    private MeshRenderer meshRenderer;
    private Shader glitchShader;
    private bool hadGlitch;
    private Shader awakeShader;
    /// <summary>
    /// Original shader per slot, in the same order as materialz, restored when glitching turns off.
    /// </summary>
    private Shader[] awakeShaders;
    private Material[] materialz;
    /// <summary>
    /// Starting at -1 lets the first random toggle fire as soon as Time.time passes the drawn delay
    /// minus one second.
    /// </summary>
    private float lastGlitchToggle = -1; 
    
    void Start()
    {
        if(!isGlitch)
        {
            meshRenderer = (MeshRenderer)GetComponent(typeof(MeshRenderer));
            if (!meshRenderer)
                meshRenderer =  (MeshRenderer)gameObject.AddComponent(typeof(MeshRenderer));
            // The depth Offset pushes the filled faces slightly back so the lines drawn later over
            // them stay visible; Color[_Color] fills them flat.
            meshRenderer.material = new Material("Shader \"Lines/Background\" { " +
                                                 "Properties { _Color (\"Main Color\", Color) = (1,1,1,1) } " +
                                                 "SubShader { " +
                                                 "Pass {" + (ZWrite ? " ZWrite on " : " ZWrite off ") 
                                                 + (blend ? " Blend SrcAlpha OneMinusSrcAlpha" : " ") 
                                                 + (AWrite ? " Colormask RGBA " : " ") + "Lighting Off Offset 1, 1 "
                                                 + "Color[_Color] }}}");
            // Hide flags keep this material and its shader out of the hierarchy and from being
            // saved.
            lineMaterial = new Material("Shader \"Lines/Colored Blended\" { " +
                                        "SubShader { Pass { " +"Blend SrcAlpha OneMinusSrcAlpha " +"ZWrite Off Cull Front Fog { Mode Off } } } }");
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;

            //convert all the triangles to lines
            linesArray = new UnityScript.Lang.Array();
            MeshFilter meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
            Mesh mesh = meshFilter.mesh;
            Vector3[] verticies = mesh.vertices;
            int[] triangles = mesh.triangles;
            // Triangle n lands in lines[3n..3n+2]; for example, indices 0,1,2,2,1,3 give six
            // entries for two triangles.
            for (int i = 0; i < triangles.Length / 3; i++) {
                linesArray.Add(verticies[triangles[i * 3 ]]);
                linesArray.Add(verticies[triangles[i * 3 + 1]]);
                linesArray.Add(verticies[triangles[i * 3 + 2]]);
            }
            lines = (Vector3[])linesArray.ToBuiltin(typeof(Vector3));
        }
        else
        {
            if(allMaterials)
            {
                // All slots' shaders are recorded before any swap so they can be restored.
                materialz = GetComponent<Renderer>().materials;
                awakeShaders = new Shader[materialz.Length];
                for(int i = 0; i < materialz.Length; i++)
                    awakeShaders[i] = materialz[i].shader;
            }
            // Only the first slot's shader is saved and swapped here, even with allMaterials; the
            // other slots change when Update first toggles.
            awakeShader = GetComponent<Renderer>().material.shader;
            glitchShader = Shader.Find("FX/Glitch");
            GetComponent<Renderer>().material.shader = glitchShader;
        }
    }

    //after everything has been rendered
    void OnRenderObject()
    {
        
            if (!isGlitch)
            {
                // Set every frame so changes to backgroundColor show without restarting.
                meshRenderer.material.color = backgroundColor;

                // Pass 0 must be active before GL.Begin so the lines use its blend and depth
                // states.
                lineMaterial.SetPass(0);

                //Draw lines
                GL.PushMatrix();
                // Vertices are mesh-local, so the object's transform is applied; the push and pop
                // keep it from affecting later GL drawing.
                GL.MultMatrix(transform.localToWorldMatrix);
                GL.Begin(GL.LINES);
                GL.Color(lineColor);
                // GL.LINES takes vertex pairs, so each triangle emits edges 0-1, 1-2 and 2-0; an
                // edge shared by two triangles is drawn twice.
                for (int i = 0; i < lines.Length / 3; i++) {
                    GL.Vertex(lines[i * 3 + 0]);
                    GL.Vertex(lines[i * 3 + 1]);
                    GL.Vertex(lines[i * 3 + 1]);
                    GL.Vertex(lines[i * 3 + 2]);
                    GL.Vertex(lines[i * 3 + 2]);
                    GL.Vertex(lines[i * 3 + 0]);
                }
                GL.End();
                GL.PopMatrix();
            }
        

    }
     
    void Update()
    {
        if (isGlitch)
        {
            // While glitching, fresh random values each frame make the distortion flicker: _Amount
            // in -1..1, and _Clipper x in -1..1, y in 1..8, z in 0.4..0.8.
            if (hadGlitch)
            {
                if (!allMaterials)
                {
                    GetComponent<Renderer>().material.SetFloat("_Amount", Random.Range(-1f, 1f));
                    GetComponent<Renderer>().material.SetVector("_Clipper", new Vector4(Random.Range(-1f, 1f), Random.Range(1f, 8f), Random.Range(.4f, 0.8f), 0));
                }
                else
                {
                    for(int i = 0; i < materialz.Length; i++)
                    {
                        materialz[i].SetFloat("_Amount", Random.Range(-1f, 1f));
                        materialz[i].SetVector("_Clipper", new Vector4(Random.Range(-1f, 1f), Random.Range(1f, 8f), Random.Range(.4f, 0.8f), 0));
                    }
                }
                
            }
            
            // Without randomGlitch the state flips every frame, so glitch and original shaders
            // alternate frame by frame.
            if (!randomGlitch)
            {
                hadGlitch = !hadGlitch;
                if (hadGlitch)
                {
                    if (!allMaterials)
                    {
                        GetComponent<Renderer>().material.SetFloat("_Amount", Random.Range(-1f, 1f));
                        GetComponent<Renderer>().material.SetVector("_Clipper",new Vector4(Random.Range(-1f, 1f), Random.Range(1f, 8f), Random.Range(.4f, 0.8f), 0));
                        GetComponent<Renderer>().material.shader = glitchShader;
                    }
                    else
                    {
                        foreach(Material i in materialz)
                        {
                            i.SetFloat("_Amount", Random.Range(-1f, 1f));
                            i.SetVector("_Clipper", new Vector4(Random.Range(-1f, 1f), Random.Range(1f, 8f), Random.Range(.4f, 0.8f), 0));
                            i.shader = glitchShader;
                        }
                    }
                }
                else
                    if (!allMaterials)
                        GetComponent<Renderer>().material.shader = awakeShader;
                    else
                        for(int i = 0; i < materialz.Length; i++)
                            materialz[i].shader = awakeShaders[i];
            }
            //random glitcher
            else if (Time.time - Random.Range(glitchRate[0], glitchRate[1]) > lastGlitchToggle)
            {
                // Each frame draws a new delay, so the gap varies; with rate 1..3 and a last
                // toggle at 10 s, any frame from 11 s to 13 s may fire. Storing the previous
                // frame's time makes the next gap one frame shorter.
                lastGlitchToggle = Time.time - Time.deltaTime;

                // This branch only swaps shaders; the parameters are refreshed by the per-frame
                // block above while hadGlitch is true.
                hadGlitch = !hadGlitch;
                if (hadGlitch)
                    if(!allMaterials)
                        GetComponent<Renderer>().material.shader = glitchShader;
                    else
                        foreach(Material i in materialz)
                            i.shader = glitchShader;
                else
                    if (!allMaterials)
                        GetComponent<Renderer>().material.shader = awakeShader;
                    else
                        for(int i = 0; i < materialz.Length; i++)
                            materialz[i].shader = awakeShaders[i];

            }
        }
    }

    /// <summary>
    /// Disabling stops Update, so glitch toggling pauses while no camera sees the renderer.
    /// </summary>
    void OnBecameInvisible()
    {
        this.enabled = false;
    }

    void OnBecameVisible()
    {
        this.enabled = true;
    }
}
