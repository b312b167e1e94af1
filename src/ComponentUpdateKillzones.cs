/*
 * Positions a killzone near the orthographic camera's edge on the side named by Location. Start
 * bails out until CameraManager is initialised, and Update keeps retrying Start until one call
 * completes. Top and bottom zones move only y, while left and right zones set x and stretch the
 * BoxCollider2D to the full view height. A finished zone is deactivated in any edit mode, and
 * TURN_ON is published.
 */
using UnityEngine;

public class ComponentUpdateKillzones : ComponentBase
{
    public KillzoneType Location;

    private bool m_isInit;

    public enum KillzoneType
    {
        TOP,
        BOTTOM,
        LEFT,
        RIGHT
    }

    void Start()
    {
        if (!CameraManager.Instance.IsInit)
        {
            return;
        }

        Vector3 posToUpdate = this.transform.localPosition;

        switch (Location)
        {
            case KillzoneType.TOP:
                posToUpdate.y = CameraManager.Instance.CameraGameObject.orthographicSize + 20f;
                break;
            case KillzoneType.BOTTOM:
                posToUpdate.y = -CameraManager.Instance.CameraGameObject.orthographicSize + 25f;
                break;
            case KillzoneType.LEFT:

                // The half-width comes from the aspect ratio. For example, orthographicSize 100 on
                // a 1920x1080 screen gives 100/1080*1920 ≈ 177.8, so x ≈ -187.8.
                posToUpdate.x = -CameraManager.Instance.CameraGameObject.orthographicSize / Screen.height * Screen.width - 10f;

                Vector2 newSizeX = new Vector2(1, CameraManager.Instance.CameraGameObject.orthographicSize * 2);

                GetComponent<BoxCollider2D>().size = newSizeX;

                break;
            case KillzoneType.RIGHT:

                posToUpdate.x = CameraManager.Instance.CameraGameObject.orthographicSize / Screen.height * Screen.width + 10f;

                Vector2 newSizeY = new Vector2(1, CameraManager.Instance.CameraGameObject.orthographicSize * 2);

                GetComponent<BoxCollider2D>().size = newSizeY;

                break;
        }
        this.transform.localPosition = posToUpdate;

        if (LevelManager.Instance.Mode != EditMode.NONE)
        {
            this.gameObject.SetActive(false);
        }
        m_isInit = true;

        CompMessenger.Publish(ComponentMessages.TURN_ON);
    }

    void Update()
    {
        if (!m_isInit && CameraManager.Instance.IsInit)
        {
            Start();
        }
    }

}
