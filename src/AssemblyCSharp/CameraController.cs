/*
 * Pans, zooms and rotates the camera over a rectangular world whose centre and size are copied
 * once from GridController in InitializeCamera, which also starts the UpdateCamera coroutine. On
 * each tick, at the end of the frame, that coroutine reads the keyboard axes and scroll wheel. It
 * scales pan speed by how far out the camera is, then routes movement through MoveCamera, optional
 * edge scrolling and ZoomCamera. Zoom is kept as a positive height in targetZoom while the camera
 * itself sits at the negative of that z. The rest converts mouse positions to world points, packs
 * position and height into CameraData for saving, and glides to a target in SmoothMove while
 * locateInProgress blocks a second glide.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Camera controller for movements around the terminal. Includes arrow key movement. Includes edge screen movement. 
/// </summary>
public class CameraController : Singleton<CameraController>
{
    /// <summary>
    /// Only the values at 0 and 1 are sampled; ZoomCamera blends between them by the current height
    /// fraction, so the curve's shape in between is never read.
    /// </summary>
    public AnimationCurve zoomSpeedCurve;
    public int cameraRotation;
    // Increases speed as you zoom further out.
    public AnimationCurve cameraSpeed;

    /// <summary>
    /// Overwritten on every ZoomCamera call, so 25 only holds until the first zoom.
    /// </summary>
    public float currentScrollSpeed = 25f;

    [HideInInspector]
    public Camera mainCamera;

    /// <summary>
    /// Multiplied by Time.deltaTime to form the SmoothDamp smooth time for zooming.
    /// </summary>
    float zoomDamping = 5.0f;

    // Height zoom limitation. 
    float minHeight = 6f;
    /// <summary>
    /// Also the divisor of the height fraction used for speeds: at z = -175 the fraction is 175 /
    /// 350 = 0.5.
    /// </summary>
    float maxHeight = 350f;

    float vertical;
    float horizontal;
    float scroll;

    /// <summary>
    /// Recomputed on every tick and reused by MoveCameraOnEdge, so edge scrolling moves at the same
    /// zoom- and shift-adjusted speed as the arrow keys.
    /// </summary>
    public float speed;

    /// <summary>
    /// Passed by ref to SmoothDamp as its velocity, so while smoothing is on it holds the current
    /// zoom velocity rather than a fixed setting.
    /// </summary>
    public float zoomSpeed = 0.5f;
    // How much slower are we moving when shift is pressed. 
    public float shiftSlowDownRate = 16f;

    /// <summary>
    /// Edge scrolling pushes with this instead of a full axis value of 1, so it is slower than key
    /// movement.
    /// </summary>
    float cornerMoveSpeed = 0.7f;
    // This determines how far on the edge does the camera need to be in order to move. 
    float edgeMoveDiff = 0.01f;

    Quaternion startingRotation;
    // Used to stop camera while we are in building mode. 
    public bool canMoveCamera = true;

    /// <summary>
    /// Positive height, clamped to [minHeight, maxHeight]; the camera's z is its negative.
    /// </summary>
    float targetZoom;
    Vector3 targetPosition;
    /// <summary>
    /// Copied into a local on every move, so SmoothDamp's velocity updates never write back to this
    /// field.
    /// </summary>
    Vector3 _moveVelocity = Vector3.one / 4f;

    /// <summary>
    /// Bounds worked through: centre (100, 50) and size (200, 100) give a start point of (0, 0) and
    /// an end point of (200, 100).
    /// </summary>
    Vector2 worldSize;
    Vector2 worldCenter;
    Vector2 worldStartPoint;
    Vector2 worldEndPoint;

    public bool enableCameraSmoothing = false;
    public bool enableMouseEdgeCameraMovement = false;

    /// <summary>
    /// Set for the whole of SmoothMove so LocateObject ignores new requests until it ends.
    /// </summary>
    bool locateInProgress = false;

    /// <summary>
    /// One instance is reused by both coroutines, so each resumes at the end of every frame.
    /// </summary>
    WaitForEndOfFrame waitForFixed = new WaitForEndOfFrame();
    private void Awake()
    {
        base.Awake();

        // Needed by GetWorldPositionOnPlane, so the component must sit on the same GameObject.
        mainCamera = GetComponent<Camera>();
        mainCamera.renderingPath = RenderingPath.UsePlayerSettings;
    }
    public void InitializeCamera()
    {
        worldCenter = GridController.Instance.WorldCenter;
        worldSize = GridController.Instance.WorldSize;

        // The camera is a child of this parent, which RotateCamera turns.
        startingRotation = this.transform.parent.rotation;

        worldStartPoint = new Vector2(worldCenter.x - (worldSize.x / 2f), worldCenter.y - (worldSize.y / 2f));
        worldEndPoint = new Vector2(worldCenter.x + (worldSize.x / 2f), worldCenter.y + (worldSize.y / 2f));

        // Starts above the world's horizontal centre, a quarter of the world height below its
        // vertical centre: with centre y 50 and height 100 the camera starts at y = 25, height
        // 250.
        this.transform.position = new Vector3(worldCenter.x, worldCenter.y - worldSize.y / 4f, -250);

        // Matches the starting z of -250, so the first zoom step starts from the actual height
        // instead of jumping.
        targetZoom = 250f;

        StartCoroutine(UpdateCamera());
    }
    public Vector3 GetWorldCenter()
    {
        return new Vector3(worldCenter.x, worldCenter.y, -250);
    }
    IEnumerator UpdateCamera()
    { 
        while (true)
        {
            // When movement is off, the inputs are not re-read, but the loop keeps running so
            // movement resumes as soon as the flag is true again.
            if (canMoveCamera)
            {
                // Raw axes give -1, 0 or 1 with no input smoothing.
                vertical = Input.GetAxisRaw("Vertical");
                horizontal = Input.GetAxisRaw("Horizontal");
                scroll = Input.GetAxisRaw("Mouse ScrollWheel");

                
                // Movement speed depends on the current zoom height.
                speed = Mathf.Lerp(cameraSpeed.Evaluate(0f), cameraSpeed.Evaluate(1f), Math.Abs(this.transform.position.z) / maxHeight) /
                    (Input.GetKey(KeyCode.LeftShift) ? shiftSlowDownRate : 1f);

                // Movement is applied before zoom, so this tick's pan uses the speed from the
                // height before zooming.
                MoveCamera(new Vector3(horizontal, vertical, 0f), speed);

                if (GameController.Instance.gameSettings.edgeScroll)
                {
                    MoveCameraOnEdge();
                }

                // Scrolling only zooms while Utils.IsMouseOverGameObject is false, which keeps the
                // wheel free for whatever the pointer is over.
                if (!Utils.IsMouseOverGameObject())
                {
                    ZoomCamera(scroll);
                }
            }

            yield return waitForFixed;
        }
    }
    /// <summary>
    /// Zooms the camera in multiplication value.
    /// </summary>
    public void ZoomCamera(float multiplier)
    {
        // If the curve gives 2 at 0 and 40 at 1, at z = -175 the speed is 21, and a scroll of 0.1
        // lowers targetZoom by 2.1; positive scroll zooms in.
        currentScrollSpeed = Mathf.Lerp(zoomSpeedCurve.Evaluate(0f), zoomSpeedCurve.Evaluate(1f), Math.Abs(this.transform.position.z) / maxHeight);
        targetZoom -= multiplier * currentScrollSpeed;
        targetZoom = Mathf.Clamp(targetZoom, minHeight, maxHeight);

        ZoomCameraToTarget(targetZoom);
    }

    public void ZoomCameraToTarget(float targetZoom)
    {
        if (enableCameraSmoothing)
        {
            // Approaches -targetZoom a step at a time, so one call moves only part of the way.
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, Mathf.SmoothDamp(this.transform.position.z, -targetZoom, ref zoomSpeed, zoomDamping * Time.deltaTime));
        }
        else
        {
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -targetZoom);
        }
    }

    void MoveCamera(Vector3 movement, float speed)
    {
        // The Vector3 goes through a Vector2 parameter and back, so z is dropped and the move
        // never changes zoom height.
        movement = CorrectCameraMovementAfterRotation(movement, cameraRotation);

        Vector3 startVelocity = _moveVelocity;
        // Calculating exact movement relative to local position. 
        targetPosition = this.transform.position + (movement * speed);
        Vector3 position;
        // The bounds check is on the current position, not the target, so a move can overshoot the
        // edge by one step; the next tick spends itself snapping back onto the edge instead of
        // moving.
        if (!Utils.IsPositionWithinArea(worldCenter, worldSize, this.transform.position))
        {

            if (this.transform.position.x <= worldStartPoint.x)
            {
                position = new Vector3(worldStartPoint.x, this.transform.position.y, this.transform.position.z);
                this.transform.position = position;
            }
            if (this.transform.position.x >= worldEndPoint.x)
            {
                position = new Vector3(worldEndPoint.x, this.transform.position.y, this.transform.position.z);
                this.transform.position = position;
            }
            if (this.transform.position.y <= worldStartPoint.y)
            {
                position = new Vector3(this.transform.position.x, worldStartPoint.y, this.transform.position.z);
                this.transform.position = position;
            }
            if (this.transform.position.y >= worldEndPoint.y)
            {
                position = new Vector3(this.transform.position.x, worldEndPoint.y, this.transform.position.z);
                this.transform.position = position;
            }

        }
        else
        {
            if (enableCameraSmoothing)
            {
                this.transform.position = Vector3.SmoothDamp(this.transform.position, targetPosition, ref startVelocity, 0f);
            }
            else
            {
                this.transform.position = targetPosition;
            }
        }
    }

    private void MoveCameraOnEdge()
    {
        // With edgeMoveDiff 0.01 on a 1920-pixel-wide screen, the left strip is x < 19.2. The x
        // and y checks are separate, so corners move diagonally through two MoveCamera calls.
        if (GetMousePosition().x < Screen.width * edgeMoveDiff)
        {
            MoveCamera(new Vector3(-cornerMoveSpeed, 0f), speed);
        }
        else if (GetMousePosition().x > Screen.width * (1 - edgeMoveDiff))
        {
            MoveCamera(new Vector3(cornerMoveSpeed, 0f), speed);
        }

        if (GetMousePosition().y < Screen.height * edgeMoveDiff)
        {
            MoveCamera(new Vector3(0f, -cornerMoveSpeed), speed);
        }
        else if (GetMousePosition().y > Screen.height * (1 - edgeMoveDiff))
        {
            MoveCamera(new Vector3(0f, cornerMoveSpeed), speed);
        }
    }

    /// <summary>
    /// Turns screen-relative input into world direction for the parent's rotation, e.g. at 90 the
    /// input (1, 0) becomes (0, 1); any angle other than these four passes through unrotated.
    /// </summary>
    private Vector2 CorrectCameraMovementAfterRotation(Vector2 movement, int rotation)
    {
        switch (rotation)
        {
            case 0:
                break;
            case 90:
                movement = new Vector2(-movement.y, movement.x);
                break;
            case 180:
                movement = new Vector2(-movement.x, -movement.y);
                break;
            case 270:
                movement = new Vector2(movement.y, -movement.x);
                break;

        }

        return movement;
    }

    public void RotateCamera(float angle)
    {
        Vector3 position = this.transform.position;

        // The angle is rounded to a whole number, and eulerAngles reports z within [0, 360), so
        // turning by -90 from 0 stores 270.
        this.transform.parent.eulerAngles = new Vector3(0f, 0f, Mathf.RoundToInt(this.transform.parent.eulerAngles.z + angle));
        cameraRotation = Mathf.RoundToInt(this.transform.parent.eulerAngles.z);
        // Rotating the parent would swing the child around the pivot; restoring the saved world
        // position keeps the view over the same spot.
        this.transform.position = position;
    }

    public Vector3 GetMousePostionSnapped(float snapSize, Vector2 snapOffset)
    {
        // Projects the mouse onto the z = 0 plane before snapping both axes to snapSize and adding
        // the offset.
        Vector3 pos = GetWorldPositionOnPlane(Input.mousePosition, 0f);

        float x  = Utils.RoundToNearestGivenNumber(pos.x, snapSize) + snapOffset.x;
        float y = Utils.RoundToNearestGivenNumber(pos.y, snapSize) + snapOffset.y;
        return new Vector3(x, y, 0f);
    }
    public Vector3 GetMousePosition()
    {
        return Input.mousePosition;
    }
    /// <summary>
    /// Mirrors the rotation cases: every value other than 0, 180 or 90 falls through to (1, 0),
    /// including 270.
    /// </summary>
    public Vector2 GetCameraUpDirection()
    {
        if(cameraRotation == 0)
        {
            return new Vector3(0f, 1f, 0f);
        }
        else if (cameraRotation == 180)
        {
            return new Vector3(0f, -1f, 0f);
        }
        else if (cameraRotation == 90)
        {
            return new Vector3(-1f, 0f, 0f);
        }

        return new Vector3(1f, 0f, 0f);
    }
    /// <summary>
    /// returns z position for save because it's saved as a float and normally is saved as a negative value.
    /// </summary>
    public CameraData GetCameraData()
    {
        // The position passed in converts to the Vector2 field, dropping z; the height goes
        // separately as a positive number.
        return new CameraData(this.transform.position, this.transform.position.z * (-1));
    }

    /// <summary>
    /// Set z as a positive value because it's saved as a float and normally is saved as a negative value.
    /// </summary>
    public void SetCameraData(CameraData cd)
    {
        this.transform.position = new Vector3(cd.position.x, cd.position.y, cd.zoom);
        // Keeps targetZoom equal to the loaded zoom, so the next ZoomCamera step continues from it
        // rather than from the height before loading.
        targetZoom = cd.zoom;
    }

    /// <summary>
    /// Method for getting world coordinates of the mouse position relative to the camera position.
    /// argument float z is depth relative to screenpoint.
    /// </summary>
    public Vector3 GetWorldPositionOnPlane(Vector3 screenPosition, float z)
    {
        Ray ray = mainCamera.ScreenPointToRay(screenPosition);
        // The plane faces along z and passes through depth z, so the ray is cut where it reaches
        // that depth.
        Plane xy = new Plane(Vector3.forward, new Vector3(0f, 0f, z));
        float distance;
        xy.Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }

    public void LocateObject(Vector3 objectPosition, float zoomLevel)
    {
        // A zero vector counts as no target.
        if (!locateInProgress && objectPosition != Vector3.zero)
        {
            Vector3 movePosition = new Vector3(objectPosition.x, objectPosition.y, -zoomLevel);
            // Moves at 1000 units per second toward the point at the requested height.
            StartCoroutine(SmoothMove(movePosition, 1000));
        }
    }

    IEnumerator SmoothMove(Vector3 objectPosition, int speed)
    {
        locateInProgress = true;

        // Initial distance between camera position and target position.
        float originalDistance = Vector2.Distance(objectPosition, transform.position);

        float newDistance = originalDistance;

        while (!Utils.IsPositionWithinArea(transform.position, 2f, objectPosition))
        {
            // Uses unscaled time, so the glide runs at the same pace whatever Time.timeScale is.
            transform.position = Vector3.MoveTowards(transform.position, objectPosition, (float)speed * Time.unscaledDeltaTime);

            // Calculating new distance between camera and target.
            newDistance = Vector2.Distance(objectPosition, transform.position);
            // zooming in as we travel
            ZoomCamera(Mathf.Lerp(newDistance, 0f, newDistance / originalDistance));
            // Conflict with mouse zoom. 
            if (vertical != 0 || horizontal != 0 || scroll != 0)
            {
                break;
            }

            yield return waitForFixed;
        }

        locateInProgress = false;
    }
}

/// <summary>
/// Holds what GetCameraData saves: the flat position plus the height as a positive number.
/// </summary>
[Serializable]
public class CameraData
{
    public Vector2 position;
    public float zoom;

    public CameraData(Vector2 position, float zoom)
    {
        this.position = position;
        this.zoom = zoom;
    }
}
