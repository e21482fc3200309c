/*
 * Links a UI Toggle to one elixir and its remaining quantity. Turning the toggle on reports this
 * controller to the GameManager as the active elixir. Each quantity change updates the child text.
 * At zero or below, it also turns the toggle off, makes it non-interactable and paints its images
 * with the disabled color.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ElixirToggleController : MonoBehaviour {

    public int quantity;
    public string elixirName;
    TextMeshProUGUI _text;

    GameManager _GM;

    void Awake()
    {
        this._GM = GameManager.FindGameManagerObject();
        this._text = base.gameObject.GetComponentInChildren<TextMeshProUGUI>();
    }

    // Use this for initialization
    void Start () {
        Toggle t = base.GetComponent<Toggle>();
        t.onValueChanged.AddListener(OnToggleValueChanged);
        QuantityChanged();
    }
	
    public bool IsElixirAvailable()
    {
        // A quantity of -1 also counts as unavailable here.
        return this.quantity > 0;
    }

    public void DecountElixir()
    {
        if (this.quantity > 0)
            --this.quantity;
        QuantityChanged();
    }

    public void SetQuantity(int q)
    {
        this.quantity = q;
        QuantityChanged();
    }

    void QuantityChanged()
    {
        this.SetQuantityText();

        // This branch covers both -1 and 0, so the "**" display still comes with a disabled
        // toggle.
        if (quantity <= 0)
        {
            Toggle t = base.GetComponent<Toggle>();
            t.isOn = false;
            t.interactable = false;
            Image[] images = t.GetComponentsInChildren<Image>();
            foreach(Image i in images)
            {
                i.color = t.colors.disabledColor;
            }


        }
    }

    void SetQuantityText()
    {
        if(this.quantity == -1)
        {
            this._text.text = "  **";
            return;
        }
        if (this.quantity == 0)
        {
            this._text.text = "  --";
            return;
        }
        string c = "x";
        // Counts under 10 get a leading space, so 5 shows " x5" and 12 shows "x12".
        if (this.quantity <10)
        {
            c = " x";
        }
        this._text.text = c + this.quantity;
    }



    void OnToggleValueChanged(bool value)
    {
        if (value)
        {
            this._GM.SetActiveElixir(this);
        }
    }

}
