/*
 * A sprite-faced piece that reacts to pointer input: a press or a drag entering it highlights it
 * and reports it to ConnectorsSolutionManager, leaving or re-entering adjusts the manager's trail,
 * and release asks the manager to check the pair. Start shows a type sprite or hides the face, and
 * a faded connector tells its SideConnectorManager to try removal.
 */
using UnityEngine;
using DG.Tweening;


public class SideConnector : MonoBehaviour {
    private SideConnectorManager sideConnectorManager;

    public bool isConnector = false;
    private bool isFieldDestroyed = false;

    public EConnectorTypes connectorType;
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Marks this piece as visited in the current drag, so re-entering it trims the trail instead
    /// of adding it again.
    /// </summary>
    private bool isTouched = false;

    void Awake() {
        InitSpriteRenderer();
        // Needs a SpriteRenderer on this object or one of its children.
        spriteRenderer.enabled = true;

        sideConnectorManager = this.GetComponentInParent<SideConnectorManager>();
    }

    public bool IsFieldDestroyed() {
        return isFieldDestroyed;
    }

    void Start () {
        InitSide();
    }

    void InitSpriteRenderer() {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }
	
    void InitSide() {
        if(isConnector == true) {
            Activate(connectorType);
        } else {
            if(spriteRenderer == null) {
                InitSpriteRenderer();
            }
            // Non-connectors stay enabled but get alpha 0 at once (zero duration), unlike
            // InitSideInEditor, which disables the renderer.
            spriteRenderer.material.DOFade(0, 0);
        }
    }

    void InitSideInEditor() {
        if (isConnector == true) {
            if (spriteRenderer == null) {
                InitSpriteRenderer();
            }
            spriteRenderer.enabled = true;
            Activate(connectorType);
        } else {
            if (spriteRenderer == null) {
                InitSpriteRenderer();
            }
            spriteRenderer.enabled = false;
        }
    }

    public void SetIsTouched(bool state) {
        isTouched = state;
    }

    void SetSprite(Sprite sprite) {
        if (spriteRenderer == null) {
            InitSpriteRenderer();
        }
        spriteRenderer.sprite = sprite;
    }
	
    public bool IsConnector() {
        return isConnector;
    }

	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		if(isConnector == true){
            SetHighlighted(true);
			ConnectorsSolutionManager.Get().AddSideConnector(this);
            ConnectorsSolutionManager.Get().AddTouchedSideConnector(this);
        }
	}
	
	void OnMouseEnter(){
        // Only reacts while TouchController reports the button held, so plain hovering does
        // nothing.
        if(TouchController.Get().IsButtonDown()) {
            if (isTouched == false) {
                SetIsTouched(true);
                // Non-connector pieces are marked touched but never enter the pair or the trail.
                if (isConnector == true) {
                    SetHighlighted(true);
                    ConnectorsSolutionManager.Get().AddSideConnector(this);
                    ConnectorsSolutionManager.Get().AddTouchedSideConnector(this);
                }
            } else {
                // Re-entering the previous trail entry or the first pair slot means the drag went
                // back, so the newest trail entry is dropped.
                if (ConnectorsSolutionManager.Get().IsPreviousOnList(this) || ConnectorsSolutionManager.Get().IsFirstTouchedController(this)) {
                    ConnectorsSolutionManager.Get().DestroyLastItemOnList();
                }
            }
        }
	}

    void OnMouseExit() {
        if (TouchController.Get().IsButtonDown()) {
            if (isTouched == true) {
                // Leaving the first slot's piece keeps it selected; leaving any other touched
                // connector unhighlights it and frees the second slot.
                if (isConnector == true && ConnectorsSolutionManager.Get().IsFirstTouchedController(this) == false) {
                    SetIsTouched(false);
                    SetHighlighted(false);
                    ConnectorsSolutionManager.Get().RemoveSecondTouchedController();
                }
            }
        }
    }

    public void UnDestroy() {
        // Only acts on pieces that are not connectors, which includes connectors already faded by
        // FadeConnector.
        if (isConnector == false) {
            isFieldDestroyed = false;
            spriteRenderer.material.DOFade(0, 0.2f);
        }
    }

    /// <summary>
    /// Unity sends OnMouseUp to the collider that received OnMouseDown, so the check runs once per
    /// release.
    /// </summary>
    void OnMouseUp() {
        ConnectorsSolutionManager.Get().CheckSolution();
	}

    public void SetHighlighted(bool isActive) {
        if(isActive == true) {
            spriteRenderer.material.DOColor(ColorHelper.hexToColor(ColorConfig.Button.HIGHLIGHTED),0.2f);
            this.transform.DOScale(new Vector3(1.2f,1.2f,1.2f), 0.2f);
        } else {
            spriteRenderer.material.DOColor(Color.white, 0.2f);
            this.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.2f);
        }
    }

    public bool IsSameType(SideConnector other) {
        return connectorType.Equals(other.connectorType);
    }

	public void FadeConnector() {
        // Reading material gives this renderer its own instance, so the fade touches only this
        // piece; on completion it stops counting as a connector and asks its manager to try
        // removal.
        spriteRenderer.material.DOFade(0, 0.2f).OnComplete(OnFadeOutConnectorComplete);
    }

    void OnFadeOutConnectorComplete() {
        isConnector = false;
        sideConnectorManager.TryAndDestroy();
    }
	
	public void ActivateInEditor() {//overides the enable blockers
        InitSideInEditor();
    }

    public void Activate(EConnectorTypes connectorTypeIn) {
        connectorType = connectorTypeIn;

        // Types without a case here leave the current sprite unchanged.
        switch (connectorType) {
            case EConnectorTypes.SQUARE:
                SetSprite(GameAssetsHolder.Get().CONNECTOR_TYPE_SQUARE);
                break;
            case EConnectorTypes.DOT:
                SetSprite(GameAssetsHolder.Get().CONNECTOR_TYPE_DOT);
                break;
            case EConnectorTypes.X:
                SetSprite(GameAssetsHolder.Get().CONNECTOR_TYPE_X);
                break;
        }
    }
}
