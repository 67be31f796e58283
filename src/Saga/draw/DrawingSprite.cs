/*
 * Turns mouse or single-touch strokes into drawn physics bodies. A press not over UI or a no-draw
 * tag lets Detect, at each physics step, move a pointer object toward the cursor while stopping at
 * blocking colliders; after its first unblocked cast, holding the button starts a stroke object
 * and adds points to it. Release calls EndPrefab, which builds the final collider, mass and center
 * of mass, then makes the stroke dynamic or destroys it if too short. The vertex lists and the
 * pointer are shared by these steps and reset for each stroke.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using DG.Tweening;
using UniRx;
using System;

namespace Saga.draw
{
    public class DrawingSprite : MonoBehaviour {
        [Header("Status")]
        public FloatValue lineInkCountValue;
        /// <summary>
        /// Points are added only while this is above 0.
        /// </summary>
        public FloatValue inkPercentValue;
        public UnitValue drawEndSignal;
        public BoolValue isDrawing;
        public GameStatus gameStatus;

        public GameObject path;
        public GameObject massCenter;
        [HideInInspector] public GameObject mousePointer;
        /// <summary>
        /// Collider vertices of the current stroke, relative to the stroke object, added only while
        /// mouseHit is false.
        /// </summary>
        [HideInInspector] public List<Vector2> newVerticies = new List<Vector2>();
        private List<Vector2> newVerticiesCol2D = new List<Vector2>();
        /// <summary>
        /// Every drawn point of the current stroke; its last entry starts the guide line and is the
        /// spacing reference for the next point.
        /// </summary>
        private List<Vector2> newVerticies_ = new List<Vector2>();
        [Header("Line Setting")]
        private LineRenderer pathLineRenderer; //Line render.
        private EdgeCollider2D pathEdgeCollider; //Edge Collider.
        private PolygonCollider2D pathPolygonCollider; //Poly Collider.
        private Rigidbody2D pathRigidbody; //Rigidbody.

        private GameObject massCenterClone;
        private GameObject clone;

        /// <summary>
        /// Index of the last line renderer position; 0 right after a stroke starts.
        /// </summary>
        private int posCount;
        private int centerOfMassCount;

        [HideInInspector] public Vector2 centerOfMass = Vector2.zero;
        /// <summary>
        /// Numbers stroke object names; reset in Start and decremented when a stroke is discarded.
        /// </summary>
        public static int cloneNumber = 0;

        private Camera cam;
        private float colliderAngle;
        private RaycastHit2D mouseRay;
        public LayerMask mouserayLayerMask;
        public ParticleSystem inkEffect;
        public DOTweenAnimation penAnim;

        [SerializeField]
        private LayerMask pointerCheckMask;
        /// <summary>
        /// canDraw becomes true only in Detect, on the first unblocked cast of a press.
        /// </summary>
        private bool mouseHit, canDraw;

        /// <summary>
        /// True while a stroke object is being drawn; each change drives the pen animation and the
        /// ink effect.
        /// </summary>
        private BoolReactiveProperty hasDraw = new BoolReactiveProperty(false);

        [Header("Line Settings")]
        public Color colorStart;
        public Color colorEnd;
        public PhysicsMaterial2D material;
        [Range(0f, 10f)] public float widthStart;
        [Range(0f, 10f)] public float widthEnd;
        [Range(0f, 0.1f)] private float mousePointerSize = 0.05f;
        [Range(0f, 5f)] public float verticesDistance;
        public bool fixedPosition = false; //if true, the line gameobject doesn't move.
        public bool isPermanent = true; //the line is permanent at game?
        public float lifeTime = 2f;
        public ColliderTypeChoices colliderType = ColliderTypeChoices.Polygon_Collider;
        public bool showMassCenter;
        public int massCenterPrecision;
        public bool dynamicMass;
        [Range(0.0f, 10.0f)] public float massScale;
        [Range(-10.0f, 10.0f)] public float gravityScale;
        public overlapHandlingChoices overlapHandling;
        public bool freezeWhileDrawing;
        private bool canDetectLineCast;
        [Header("Ex.: Wall,Groung,RedArea")]
        [Header("Tags divided by comma ',' where you can't draw.")]
        public string tagCantDraw = string.Empty;
        private string[] tagsCantdraw;

        private LineRenderer virtualLine;
        private Transform root;

        private int lineCastCount;
        private bool isInited;
        /// <summary>
        /// Cursor in world space at the near clip plane, written by Detect before a stroke starts
        /// and by DrawVisibleLine during it.
        /// </summary>
        private Vector3 point = new Vector3();

        /// <summary>
        /// Reused buffer of up to 5 cast hits, so casts do not allocate.
        /// </summary>
        private RaycastHit2D[] raycastHits =new RaycastHit2D[5];
        /// <summary>
        /// True until the first unblocked cast of a press; while true the pointer jumps straight to
        /// the cursor.
        /// </summary>
        private bool isStartTouchBlock = true;

        //Start, reset the variables.
        void Start() {
            // All strokes are parented under one LineRoot object, created if the scene has none.
            GameObject lineRoot = GameObject.Find("LineRoot");
            if (lineRoot == null) {
                this.root = new GameObject("LineRoot").transform;
            }
            else {
                this.root = lineRoot.transform;
            }

           
            if (cam == null) {
                cam = Camera.main;
            }
            // Objects on the OnDraw layer do not collide with each other.
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("OnDraw"), LayerMask.NameToLayer("OnDraw"));

            // The scene must contain a MousePointer object with a Collider2D and a LineRenderer;
            // its collider stays off here and its two-point line becomes the guide from the last
            // drawn point to the cursor.
            mousePointer = GameObject.Find("MousePointer");
            mousePointer.GetComponent<Collider2D>().enabled = false;
            virtualLine = mousePointer.GetComponent<LineRenderer>();
            virtualLine.positionCount = 2;
            virtualLine.enabled = false;

            cloneNumber = 0;
            // These assignments override any inspector values for these fields on each Start.
            colorStart = Color.black;
            colorEnd = Color.black;
            widthStart = 0.05f;
            widthEnd = 0.05f;
            mousePointerSize = 0.05f;
            verticesDistance = 0.1f;
            lifeTime = 2f;
            colliderType = ColliderTypeChoices.Polygon_Collider;
            isPermanent = true;
            fixedPosition = false;
            showMassCenter = false;
            massCenterPrecision = 100;
            dynamicMass = true;
            massScale = 5.0f;
            gravityScale = 1.0f;
            isDrawing.prop.Value = false;
            overlapHandling = overlapHandlingChoices.Cut_After_Collision;
            freezeWhileDrawing = false;

            tagsCantdraw = tagCantDraw.Split(',');

            // The path prefab's renderer is styled here; StartPrefab switches to each clone's
            // renderer.
            pathLineRenderer = path.GetComponent<LineRenderer>();
            pathLineRenderer.useWorldSpace = false;
            SetPathLineRender();
            // A BoolReactiveProperty sends its current value on subscription, so the pen starts
            // paused and the ink stopped.
            hasDraw.Subscribe(b => {
                OnDrawing(b);
                ShowInk(b);
            }).AddTo(this);
            
            posCount = 0;

            // Without a GameManager, as when the scene runs alone, the level state is entered here
            // so drawing works.
            if (GameManager.Instance == null)
            {
                gameStatus.gameState.Value = GameState.InLevel;
            }

            Input.multiTouchEnabled = false;
            gameStatus.gameState.Subscribe(s => {
                OnGameStateChange(s);
            }).AddTo(this);
        }

        private void OnGameStateChange(GameState s) {
            // Only the pen and ink stop; hasDraw and the stroke stay until the release handled in
            // Update.
            if (s != GameState.InLevel) {
                OnDrawing(false);
                ShowInk(false);
            }
        }

        private void OnDrawing(bool b) {
            if (b) {
                penAnim.DOPlay();
            }
            else {
                penAnim.DOPause();
            }
        }

        private void ShowInk(bool b) {
            if (inkEffect.gameObject.activeSelf) {
                if (b) {
                    inkEffect.Play();
                }
                else {
                    inkEffect.Stop();
                }
            }
        }

        private void FixedUpdate() {
            // Detect runs at the physics rate because it casts against colliders and moves the
            // pointer.
            Detect();
        }
        // Update is called once per frame
        void Update() {
            // A release is still handled outside InLevel, so a stroke held while the state changes
            // is ended.
            if (gameStatus.gameState.Value != GameState.InLevel && !Input.GetMouseButtonUp(0)) {
                return;
            }
            // A zero-direction raycast returns the collider under the cursor on mouserayLayerMask,
            // used for the no-draw tag check.
            mouseRay = Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, Mathf.Infinity, mouserayLayerMask);

            if (Input.GetMouseButtonDown(0)) {
                if (IsClickUI())
                    return;
                canDetectLineCast = true;
                // A press on a collider with any listed tag blocks drawing for the whole press.
                foreach (string s in tagsCantdraw) {
                    if (mouseRay.collider != null && mouseRay.collider.tag == s) {
                        canDraw = false;
                        // Detect would set canDraw on its first clear cast, so it does not run for
                        // this press.
                        canDetectLineCast = false;
                    }
                }
            }

            // Drawing waits until Detect has set canDraw, so the first frames of a press may draw
            // nothing.
            if (Input.GetMouseButton(0) && canDraw) {
                if (!isInited) {
                    Init();
                    isInited = true;
                }
                DrawVisibleLine();
            }

            // Release keeps or discards the stroke, then resets all per-press state so the next
            // press starts fresh.
            if (Input.GetMouseButtonUp(0)) {
                if (hasDraw.Value) {
                    EndPrefab();
                    virtualLine.enabled = false;
                }
                canDraw = false;
                hasDraw.Value = false;
                canDetectLineCast = false;
                lineCastCount = 0;
                isStartTouchBlock = true;
                isInited = false;
            }
        }

        private void Detect() {
            if (gameStatus.gameState.Value != GameState.InLevel)
            {
                return;
            }
            if (!canDetectLineCast)
            {
                return;
            }

            // Before drawing starts the target is the cursor; afterwards it is the point
            // DrawVisibleLine last stored.
            if (isStartTouchBlock) {
                Vector2 pos = Input.mousePosition;
                point = cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, cam.nearClipPlane));
            }

            // Casts from the pointer to the target against pointerCheckMask to find colliders
            // between them.
            lineCastCount = Physics2D.LinecastNonAlloc(mousePointer.transform.position, point, raycastHits, pointerCheckMask);

            if (lineCastCount >= 1)
            {
                // Blocked at the start, the pointer still jumps to the cursor but canDraw stays
                // false and the check repeats next step; during a stroke it is put at most 0.1
                // units from the first hit back toward its current spot, e.g. hit at x 5 and
                // pointer at x 3 gives x 4.9.
                if (isStartTouchBlock) {
                    mousePointer.transform.position = point;
                }
                else {
                    mousePointer.transform.position = Vector3.MoveTowards(raycastHits[0].point, mousePointer.transform.position, 0.1f);
                }
            }
            else
            {
                if (isStartTouchBlock) {
                    canDraw = true;
                    isStartTouchBlock = false;
                }
                mousePointer.transform.position = point;
            }
        }

        bool IsClickUI() {
            // With no touch (a mouse on desktop or in the editor) the mouse's pointer id, -1, is asked.
            if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1)) {
                return true;
            }
            return false;
        }

        //Place the pointer, show the guide line and start a new line object.
        void Init() {
            // The pointer starts at the cursor; in both cut modes its collider turns solid for the
            // stroke.
            mousePointer.transform.position = cam.ScreenToWorldPoint(Input.mousePosition);
            if (overlapHandling == overlapHandlingChoices.Cut_Before_Collision || overlapHandling == overlapHandlingChoices.Cut_After_Collision) {
                mousePointer.GetComponent<CircleCollider2D>().isTrigger = false;
            }
            mousePointer.transform.localScale = new Vector3(mousePointerSize, mousePointerSize, mousePointerSize);
            virtualLine.enabled = true;
            StartPrefab();
            hasDraw.Value = true;
        }

        void StartPrefab(bool forceDraw = false) {
            // isDrawing and the static FreezeSpriteMoving.freeze stay set until EndPrefab clears
            // them.
            isDrawing.prop.Value = true;
            FreezeSpriteMoving.freeze = true;
            //We instantiate out line object.
            clone = Instantiate(path);
            clone.name = "Drawing" + cloneNumber;
            cloneNumber++;
            clone.transform.SetParent(root);
            pathLineRenderer = clone.GetComponent<LineRenderer>(); //Each time you instantiate a LineRenderer component.

            // The body stays kinematic while drawn so it does not fall, and turns dynamic in
            // EndPrefab.
            if (null == (pathRigidbody = clone.GetComponent<Rigidbody2D>())) {
                pathRigidbody = clone.AddComponent<Rigidbody2D>();
            }
                
            pathRigidbody.bodyType = RigidbodyType2D.Kinematic;
            pathRigidbody.gravityScale = gravityScale;
            pathRigidbody.centerOfMass = Vector2.zero;
            // At the origin with no rotation, vertex offsets from the clone equal world positions.
            clone.transform.position = Vector3.zero;
            clone.transform.rotation = Quaternion.identity;
            SetPathLineRender(); //Set the Line color, width, material, sortingLayer, etc.

            //We define the point of start.
            newVerticies.Clear();
            newVerticies_.Clear();
            newVerticiesCol2D.Clear();

            // A forced draw starts with empty lists; otherwise the pointer's position seeds the
            // renderer and both point lists.
            if (!forceDraw) {
                pathLineRenderer.positionCount = 1; //Line begins with one point.
                // The renderer point is the pointer minus the camera's z, so a camera at z -10
                // puts it 10 units further along z than the pointer.
                pathLineRenderer.SetPosition(0, mousePointer.transform.position - new Vector3(0, 0, cam.transform.position.z));
                newVerticies.Add(mousePointer.transform.position - clone.transform.position);
                newVerticies_.Add(mousePointer.transform.position - clone.transform.position);
            }

            //We define the collider type for our line and create it.
            if (colliderType == ColliderTypeChoices.Edge_Collider) {
                // Each stroke object gets its own new collider of the chosen type.
                pathEdgeCollider = clone.AddComponent<EdgeCollider2D>();
            }
            else {
                //we are using polygon collider, create our polygon collider.
                pathPolygonCollider = clone.AddComponent<PolygonCollider2D>();
                pathPolygonCollider.points = newVerticiesCol2D.ToArray();
            }

            // With Cut_After_Collision the stroke's collider is a trigger while drawn and turns
            // solid in EndPrefab.
            if (overlapHandling == overlapHandlingChoices.Cut_After_Collision) {
                if (null != pathEdgeCollider) {
                    pathEdgeCollider.isTrigger = true;
                }
                if (null != pathPolygonCollider) {
                    pathPolygonCollider.isTrigger = true;
                }
            }

            centerOfMassCount = 0;
            centerOfMass = Vector2.zero;
        }

        void SetPathLineRender() {
            pathLineRenderer.startColor = colorStart;
            pathLineRenderer.endColor = colorEnd;
            pathLineRenderer.startWidth = widthStart;
            pathLineRenderer.endWidth = widthEnd;
        }

        //With the point and delta, we start to draw our lines.
        void DrawVisiblePoint(Vector3 newPoint) {
            isDrawing.prop.Value = true;
            posCount++;
            pathLineRenderer.positionCount = posCount + 1;
            pathLineRenderer.SetPosition(posCount, newPoint - new Vector3(0, 0, cam.transform.position.z));
            newVerticies_.Add(newPoint - clone.transform.position);

            if (!mouseHit) {
                newVerticies.Add(newPoint - clone.transform.position);
                if (colliderType == ColliderTypeChoices.Edge_Collider) { //Edge Colliders are easyer to work with, we just need to add the points and step out.
                    // The edge collider is first set once more than 2 points exist.
                    if (newVerticies.Count > 2) {
                        pathEdgeCollider.points = newVerticies.ToArray();
                    }
                    pathEdgeCollider.sharedMaterial = material;
                }
                else if (ColliderTypeChoices.Polygon_Collider == colliderType) {
                    newVerticiesCol2D.Clear();

                    // A temporary copy of the new point lets the loop below reach the last real
                    // vertex, which reuses the angle of the segment before it. The copy is removed
                    // after the loop.
                    newVerticies.Add(newPoint - clone.transform.position);

                    // Builds a closed outline: each vertex is offset half the local width along
                    // its segment's normal, the plus side appended and the minus side inserted at
                    // the front, so the list runs down one side and back up the other. Width is
                    // lerped by i / (Count - 2); with 3 real vertices plus the copy, i = 0, 1, 2
                    // gives t = 0, 0.5, 1.
                    for (int i = 0; i < newVerticies.Count - 1; i++) {
                        if (i < newVerticies.Count - 2) {
                            colliderAngle = Mathf.Atan2(newVerticies[i].y - newVerticies[i + 1].y, newVerticies[i].x - newVerticies[i + 1].x);
                            colliderAngle = colliderAngle + Mathf.PI * 0.5f; //add 90degree
                        }

                        float cos = Mathf.Cos(colliderAngle); //decompose the angle
                        float sin = Mathf.Sin(colliderAngle); //decompose the angle
                        float currWidth = Mathf.Lerp(widthStart, widthEnd, (float)i / (newVerticies.Count - 2));
                        newVerticiesCol2D.Add(new Vector2(newVerticies[i].x + currWidth / 2f * cos, newVerticies[i].y + currWidth / 2f * sin));
                        newVerticiesCol2D.Insert(0, new Vector2(newVerticies[i].x - currWidth / 2f * cos, newVerticies[i].y - currWidth / 2f * sin));
                    }

                    newVerticies.RemoveAt(newVerticies.Count - 1);

                    pathPolygonCollider.points = newVerticiesCol2D.ToArray();
                    pathPolygonCollider.sharedMaterial = material;
                }
            }
        }

        //Set our points, when mousedown.
        void DrawVisibleLine() {
            // Updates the target that Detect casts toward during a stroke.
            Vector2 pos = Input.mousePosition;
            point = cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, cam.nearClipPlane));

            virtualLine.SetPosition(0, newVerticies_[newVerticies_.Count - 1]);
            virtualLine.SetPosition(1, (Vector2)point);

            // Spacing is measured from the pointer, which Detect keeps short of blocking
            // colliders, not from the cursor.
            float curDis = Vector2.Distance(mousePointer.transform.position, newVerticies_[posCount]);

            // A point is added once the pointer is more than verticesDistance from the last one
            // and ink remains; a move of 0.25 with spacing 0.1 adds 0.25 to the ink count and one
            // point.
            if (posCount < newVerticies_.Count && curDis > verticesDistance && inkPercentValue.prop.Value > 0) {
                lineInkCountValue.prop.Value += curDis;
                DrawVisiblePoint(mousePointer.transform.position);
            }
        }

        void EndPrefab(bool forcedraw = false) {
            isDrawing.prop.Value = false;

            FreezeSpriteMoving.freeze = false;

            if (!forcedraw) {
                mousePointer.GetComponent<CircleCollider2D>().isTrigger = true;
            }

            mouseHit = false;

            if (colliderType == ColliderTypeChoices.Edge_Collider) {
                if (!forcedraw) {
                    // The final pointer position is appended as the last vertex.
                    newVerticies.Add(mousePointer.transform.position - clone.transform.position);
                }
            }
            else {
                // Rebuilt as in DrawVisiblePoint, with the vertex appended here taking the
                // temporary copy's place, so it adds no outline point of its own.
                newVerticiesCol2D.Clear();

                if (!forcedraw) {
                    newVerticies.Add(mousePointer.transform.position - clone.transform.position);
                }

                for (int i = 0; i < newVerticies.Count - 1; i++) {
                    if (i < newVerticies.Count - 2) {
                        colliderAngle = Mathf.Atan2(newVerticies[i].y - newVerticies[i + 1].y, newVerticies[i].x - newVerticies[i + 1].x);
                        colliderAngle = colliderAngle + Mathf.PI * 0.5f; //add 90degree
                    }

                    float cos = Mathf.Cos(colliderAngle); //decompose the angle
                    float sin = Mathf.Sin(colliderAngle); //decompose the angle
                    float currWidth = Mathf.Lerp(widthStart, widthEnd, (float)i / (newVerticies.Count - 2));
                    newVerticiesCol2D.Add(new Vector2(newVerticies[i].x + currWidth / 2f * cos, newVerticies[i].y + currWidth / 2f * sin));
                    newVerticiesCol2D.Insert(0, new Vector2(newVerticies[i].x - currWidth / 2f * cos, newVerticies[i].y - currWidth / 2f * sin));
                }

                pathPolygonCollider.points = newVerticiesCol2D.ToArray();
                pathPolygonCollider.sharedMaterial = material;
            }

            clone.layer = LayerMask.NameToLayer("Drawing");
            clone.tag = "Line";

            try {
                // The renderer is rewritten from the collider vertices, leaving out the one
                // appended above.
                pathLineRenderer.positionCount = newVerticies.Count - 1;
            }
            catch (Exception ex) {
                Debug.LogError("异常值：" + ex + " " + (newVerticies.Count - 1));
            }
            for (int i = 0; i < newVerticies.Count - 1; i++) {
                pathLineRenderer.SetPosition(i, newVerticies[i]);
            }

            CalculatesPrevCenterOfMassAndMass(newVerticies.Count - 1);

            if (dynamicMass) {
                // With dynamicMass the mass, already raised by the vertex count, is scaled: mass 1
                // with 10 counted vertices becomes 11, then 55 at massScale 5. Otherwise the mass
                // is massScale itself.
                pathRigidbody.mass *= massScale;
            }
            else {
                pathRigidbody.mass = massScale;
            }

            // Turns the sample sum into a length-weighted average point.
            centerOfMass /= centerOfMassCount;

            // The center is applied only to strokes kept below.
            if (newVerticies.Count > 2 && (widthStart != 0 || widthEnd != 0)) {
                pathRigidbody.centerOfMass = centerOfMass;
            }

            if (showMassCenter) {
                massCenterClone = Instantiate(massCenter, this.transform.position, Quaternion.identity);
                massCenterClone.transform.parent = pathRigidbody.transform;
                massCenterClone.transform.position = centerOfMass;
            }

            pathRigidbody.bodyType = RigidbodyType2D.Dynamic;
            posCount = 0;

            if (overlapHandling == overlapHandlingChoices.Cut_After_Collision) {
                if (null != pathEdgeCollider) {
                    pathEdgeCollider.isTrigger = false;
                }
                if (null != pathPolygonCollider) {
                    pathPolygonCollider.isTrigger = false;
                }
            }

            // A tap leaving 2 or fewer vertices, or a zero-width line, is destroyed and its name
            // number given back.
            if (newVerticies.Count <= 2 || (widthStart == 0 && widthEnd == 0)) {
                cloneNumber--;
                Destroy(clone);
            }
            else {
                if (fixedPosition || clone == null) { //With a fixed position, the drawn body is frozen.
                    if (pathRigidbody) {
                        pathRigidbody.bodyType = RigidbodyType2D.Static;
                    }
                }
                // Other objects learn of each kept stroke through this signal.
                drawEndSignal.prop.OnNext(Unit.Default);

            }

            newVerticies.Clear();
            newVerticies_.Clear();
            newVerticiesCol2D.Clear();
        }

        /// <summary>
        /// Sums each segment's midpoint once per 1 / massCenterPrecision units of its length, plus
        /// once, so long segments weigh more in the average EndPrefab takes; with precision 100 a
        /// segment of 0.25 adds its midpoint 26 times.
        /// </summary>
        void CalculatesPrevCenterOfMassAndMass(float vertexCount) {
            for (int j = 0; j <= vertexCount - 2; j++) {
                float distance = Vector2.Distance(newVerticies[j], newVerticies[j + 1]) * massCenterPrecision;
                for (int i = 0; i <= distance; i++) {
                    centerOfMass = (centerOfMass + Vector2.Lerp(newVerticies[j], newVerticies[j + 1], 0.5f));
                    centerOfMassCount++;
                }
            }

            // With dynamicMass and more than 2 vertices the mass grows by the vertex count passed
            // in.
            if (dynamicMass && newVerticies.Count > 2) {
                pathRigidbody.mass += vertexCount;
            }
        }

    }
}
