/*
 * Shows one dinosaur's sprite and localized name. Awake appends seven names from the string bag,
 * and SetDino takes a 1-based id, so id 1 uses sprite and name 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class DinoPortrait : MonoBehaviour {

	public List<string> m_name;

    public Sprite[] m_sprites;

    private UI2DSprite m_sprite;
    private UILabel m_label;

  
    void Awake()
    {
        m_sprite = GetComponent<UI2DSprite>();
        m_label = transform.Find("Name").GetComponent<UILabel>(); 


        for (int i = 0; i < 7; i++)
        {
            m_name.Add(StringBagStorage.Instance.GetString("dinosaurui_dino" + (i + 1)));
        }
    }

    public void SetDino(int id)
    {
        m_sprite.sprite2D = m_sprites[id - 1];
        m_label.text = m_name[id - 1];

    }
}
