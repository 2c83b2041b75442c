/*
 * Shows a speaking character's head with an optional speech bubble. Setup hides the head when the
 * personage name is empty. For "current" it uses the player's current personage, and otherwise the
 * first personage with a matching name. It tints every ColorStorage child with that personage's
 * Id, or 0 if none matched, then opens the personage's node and its emotion node inside the icon's
 * view.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

class SpokenHead : ExtMonoBeh
{
    private PrefabPlace _icon;
    private GameObject _bubble;
    private Text _msg;
    private ColorStorage[] _colors;

    protected override void OnAwake()
    {
        base.OnAwake();

        _icon = this.GetChild<PrefabPlace>("icon");
        _bubble = this.GetChild<Animation>("bubble").gameObject;
        _msg = this.GetChild<Text>("txt_msg");

        _colors = GetComponentsInChildren<ColorStorage>();
    }


    public void Setup(string pers, string msg, string emo)
    {
        if (string.IsNullOrEmpty(pers))
        {
            Visible = false;
            return;
        }
        Visible = true;

        DbPers p = pers == "current" ? DataStorage.Player.CurrentPersParams : 
            DataStorage.Personages.Values.FirstOrDefault(x => x.Name == pers);

        for (int i = 0; i < _colors.Length; i++)
        {
            _colors[i].SetColorForce(p != null ? p.Id : 0);
        }
        // If no personage matched, the raw name is used as the node name.
        _icon.View.GetComponent<NodeStorage>().ShowNode(p != null ? p.Name : pers).GetComponent<NodeStorage>().ShowNode(emo);
        _msg.text = msg;

        _bubble.SetActive(false);
        // Turned off first, so that a bubble already showing is enabled anew for each non-empty
        // message.
        _bubble.SetActive(!string.IsNullOrEmpty(msg));
    }

    public Color GetColor(int idx)
    {
        return _colors[1].GetColor(idx);
    }
}
