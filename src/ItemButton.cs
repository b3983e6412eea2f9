/*
 * A UI item slot that slides its info panel in and out and lets the player choose which hero gets
 * the item by dragging from the button. Pointer down arms a drag, and leaving the button opens the
 * panel and shows LineSelection. Update then moves the selection onto the hero closest to the
 * pointer, and pointer up after leaving closes the panel. Pointer input is ignored while
 * GameManager reports a live round. ItemManager reads CurrentItem, BoostValue and currentTarget
 * from each shown slot, so the chosen hero keeps the item after the panel closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public ItemManager.ITEM_ENUM CurrentItem = ItemManager.ITEM_ENUM.None;
    public bool buttonPressed;
	public GameObject infoObj;
	public GameObject theSprite;
	public Text descirption;
	private Vector3 targetPos;
    private bool isOpen;
    public GameObject ActivateEffect;
    public Hero currentTarget;
    public float BoostValue;
    public GameObject LineSelection;
    /// <summary>
    /// -1 means no pending delay; any other value counts down in Update until the selection line is
    /// first shown.
    /// </summary>
    private float delayShowLine = -1f;

	Vector3 closedPosition;
	Vector3 openPosition;
    private bool hasExitedSincePressed;

    // Use this for initialization
    void Start()
	{
		targetPos = infoObj.transform.position;
		closedPosition = infoObj.transform.position;
		// The open panel sits 37.7% of the screen width left of its placed position; both
		// positions are fixed at Start, so a later resize does not move them.
		openPosition = infoObj.transform.position - new Vector3(Screen.width * 0.377f, 0, 0);
        ActivateEffect.SetActive(false);
        // Switching the effect off and back on reruns its disable and enable handlers.
        ActivateEffect.SetActive(true);
		if (GameManager.instance.AllHeroes.Count > 0)
		{
			// The first hero in the list becomes the default target and is highlighted right away.
			currentTarget = GameManager.instance.AllHeroes[0];
			currentTarget.SelectedItemEffect.SetActive(true);
		}

        // The slot starts open, with a 0.75 second wait before the line appears over the target.
        delayShowLine = 0.75f;

		targetPos = openPosition;
		isOpen = true;
	}

    /// <summary>
    /// Called by ItemManager.GainRandomSkill; showing the GameObject is what marks the slot as
    /// taken, since a hidden slot counts as free.
    /// </summary>
    public void Init(ItemManager.ITEM_ENUM aItem, float aValue, Sprite aSprite, string aDescription)
    {
        CurrentItem = aItem;
        theSprite.GetComponent<Image>().sprite = aSprite;
        this.BoostValue = aValue;
        gameObject.SetActive(true);
        descirption.text = aDescription;
    }

	// Update is called once per frame
	void Update()
	{
        if (delayShowLine != -1)
        {
            delayShowLine -= Time.deltaTime;
            // Reset to exactly -1 so the != -1 check stops the countdown after one firing; the
            // line is then placed 0.5 above the target.
            if (delayShowLine < 0)
            {
                delayShowLine = -1f;
                if (currentTarget != null)
                {
                    LineSelection.transform.position = currentTarget.transform.position + new Vector3(0, 0.5f, 0);
                    LineSelection.SetActive(true);
                }
            }
        }
		// Each frame moves 5 × deltaTime of the remaining gap, about 8% at 60 fps, so the panel
		// eases toward targetPos.
		infoObj.transform.position = Vector3.Lerp(infoObj.transform.position, targetPos, Time.deltaTime * 5);

		// Retargets only while the line is shown, the button is held and no round is live; the old
		// target's highlight goes off before the new one's goes on.
		if (LineSelection.active && buttonPressed && !GameManager.instance.RounndIsLive)
		{
			Hero closestHero = Board.instance.GetClosestHeroToMousePosition();
			if (closestHero != null)
			{
                LineSelection.transform.position = closestHero.transform.position + new Vector3(0, 0.5f, 0);
				if (closestHero != currentTarget && currentTarget != null)
				{
					currentTarget.SelectedItemEffect.SetActive(false);
				}
				currentTarget = closestHero;
				currentTarget.SelectedItemEffect.SetActive(true);
			}

		}

        // Keeps the line over the target as it moves while the panel is open.
        if (isOpen && currentTarget != null)
        {
            LineSelection.transform.position = currentTarget.transform.position + new Vector3(0, 0.5f, 0);
        }
	}

	public void ToggleSkillInfo()
	{
		// The line and highlight follow the toggle only when a target exists; otherwise only the
		// panel moves.
		isOpen = !isOpen;
		if (isOpen)
		{
			targetPos = openPosition;
            if (currentTarget != null)
            {
                LineSelection.SetActive(true);
                currentTarget.SelectedItemEffect.SetActive(true);
            }
		}
		else
		{
			targetPos = closedPosition;
            if (currentTarget != null)
            {
                LineSelection.SetActive(false);
                currentTarget.SelectedItemEffect.SetActive(false);
            }
		}
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!GameManager.instance.RounndIsLive)
        {
			buttonPressed = true;
            // Each press clears the exit flag, so a release without leaving the button does not
            // close the panel.
            hasExitedSincePressed = false;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!GameManager.instance.RounndIsLive)
        {
			buttonPressed = false;

			// Closes only if the pointer left the button during this press, that is after a
			// drag-select; currentTarget stays set.
			if (isOpen && LineSelection.active && hasExitedSincePressed)
			{
				isOpen = false;
				targetPos = closedPosition;
				LineSelection.SetActive(false);
				if (currentTarget != null)
					currentTarget.SelectedItemEffect.SetActive(false);
			}
		}
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!GameManager.instance.RounndIsLive)
        {
			hasExitedSincePressed = true;

			// Dragging off a held button opens the panel and shows the line; the old highlight
			// goes off here and Update turns it on for the closest hero.
			if (buttonPressed)
			{
				if (currentTarget != null)
				{
					currentTarget.SelectedItemEffect.SetActive(false);
				}


				LineSelection.SetActive(true);
				isOpen = true;
				targetPos = openPosition;
			}
		}
    }
}
