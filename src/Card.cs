using UnityEngine;

/// <summary>
/// Drives one card's look and motion. The index sets the penalty and the printed digits. Its
/// private MoveTo and FaceUp are reached by name through SendMessage. Materials are used by slot: 0
/// for the card face, 1 to 3 for digits, and 4 for the penalty icon.
/// </summary>
public class Card : MonoBehaviour 
{
	private int					m_index = 104;
	
	private bool				m_faceup = false;
	
	private bool				m_destroy = false;
	private bool				m_move = false;
	private Vector3				m_target = Vector3.zero;
	private float				m_speed;

	void Start ()
	{
		FaceDown();
	}
	
	void Update ()
	{
		if (m_move) {
			Vector3 vec = (m_target - transform.position).normalized * m_speed * Time.deltaTime;
			float vecLen = vec.magnitude;
			float distance = (m_target - transform.position).magnitude;
			// Snapping when the next step would overshoot ends exactly on target. A card flagged
			// for destruction is removed only on arrival.
			if (distance <= vecLen) {
				transform.position = m_target;
				m_move = false;
				if (m_destroy) {
					Destroy(gameObject);
				}
			} else {
				transform.Translate(vec);
			}
		}
	}
	
	private void SetIndex(int index) 
	{
		m_index = index;
	}
	
	public int GetIndex() 
	{
		return m_index;
	}
	
	public int GetPenalty()
	{
		int ret = 1;
		// Tested most specific first, since 55 is also divisible by 11 and 5. Examples: 55 gives
		// 7, 44 gives 5, 20 gives 3, 15 gives 2, 7 gives 1.
		if (m_index % 55 == 0)	{
			ret = 7;
		} else if (m_index % 11 == 0) {
			ret = 5;
		} else if (m_index % 10 == 0) {
			ret = 3;
		} else if (m_index % 5 == 0) {
			ret = 2;
		}
		return ret;
	}
	
	private void MoveTo(Vector3 v)
	{
		m_target.x = v.x;
		m_target.y = v.y;
		m_target.z = v.z;
		
		// Speed is fixed at three times the starting distance per second, so any move takes about
		// a third of a second.
		m_speed = (m_target - transform.position).magnitude * 3;
		m_move = true;
	}
	
	private void FaceUp()
	{
		renderer.materials[0].mainTexture = (Texture2D)Resources.Load("Images/tex_Card" + GetPenalty(), typeof(Texture2D));

		int n = m_index;
		int i = 0;
		int [] num = new int[3];
		// Digits are collected least significant first into three slots. For 104, num is 4, 0, 1
		// and digits is 3, so slot 1 shows num[2] = 1.
		while (0 < n) {
			num[i] = n % 10;
			++i;
			n /= 10;
		}
		int digits = i;
		for (i = 1; i <= 3; ++i)
		{
			if (i <= digits) {
				renderer.materials[i].mainTexture = (Texture2D)Resources.Load("Images/tex_" + num[digits - i], typeof(Texture2D));
				renderer.materials[i].mainTexture.wrapMode = TextureWrapMode.Clamp;
				renderer.materials[i].mainTextureScale = new Vector2(-1.0f, -1.0f);
				// The offset centres the digit group. With two digits, slots 1 and 2 get x offsets
				// 0.125 and −0.125. The −1 scale mirrors the texture on both axes.
				renderer.materials[i].mainTextureOffset = new Vector2(0.125f * (digits - 1) - 0.25f * (i - 1), -0.2f);
			} else {
				renderer.materials[i].mainTexture = (Texture2D)Resources.Load("Images/tex_CardEmpty", typeof(Texture2D));
			}
		}

		renderer.materials[4].mainTexture = (Texture2D)Resources.Load("Images/tex_Penalty" + GetPenalty(), typeof(Texture2D));
	    renderer.materials[4].mainTexture.wrapMode = TextureWrapMode.Clamp;
		renderer.materials[4].mainTextureScale = new Vector2(-1.0f, -1.0f);

		m_faceup = true;
	}
	
	private void FaceDown()
	{
		m_faceup = false;
		renderer.materials[0].mainTexture = (Texture2D)Resources.Load("Images/tex_CardBack", typeof(Texture2D));
		for (int i = 1; i <= 4; ++i)
		{
			renderer.materials[i].mainTexture = (Texture2D)Resources.Load("Images/tex_CardEmpty", typeof(Texture2D));
		}
	}
	
	private void ProcessMouseUp()
	{
		if (!m_faceup)
			return ;
		
		if (Logic.m_state != Logic.STATE.PLAY)
			return ;

		Logic.SelectCard(gameObject);
	}
	
	private void Destroy ()
	{
		// Destruction happens in Update only when a move reaches its target, so it needs a move to
		// finish after this call.
		m_destroy = true;
	}
}
