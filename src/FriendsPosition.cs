/*
 * When no touch is active, pulls a scrolled object's local y back into the range 0 to 1120. It
 * moves 100 units per frame and clamps at the bound, and setTouch pauses this while dragging.
 */
using UnityEngine;

public class FriendsPosition : MonoBehaviour
{
	Transform m_transform;

	Vector3 m_pos;

	float maxPos = 1120;
	float minPos = 0;

	float lastPos;

	bool isInTouch;

	float nowPosY;

	void Start()
	{
		m_transform = transform;

		lastPos = m_transform.localPosition.y - 0.1f;
	}

	void Update()
	{
		if (isInTouch) return;

		nowPosY = m_transform.localPosition.y;

		// The signed difference skips snapping while y rises 10 or more in one frame; y = -250
		// goes to -150, then -50, then clamps to 0.
		if (nowPosY - lastPos < 10)
		{
			if (nowPosY < minPos || nowPosY > maxPos)
			{
				if (nowPosY < minPos)
				{
					m_pos = m_transform.localPosition;
					m_pos.y +=100;
					if (m_pos.y > minPos)
					{
						m_pos.y = minPos;
					}
 					m_transform.localPosition = m_pos;
				}
				else if (nowPosY > maxPos)
				{ 
					m_pos = m_transform.localPosition;
					m_pos.y -= 100;
					if (m_pos.y < maxPos)
					{
						m_pos.y = maxPos;
					}
					m_transform.localPosition = m_pos;
				}
			}
		}

		lastPos = nowPosY;
	}

	public void setTouch(bool TorF)
	{
		isInTouch = TorF;
	}
}
