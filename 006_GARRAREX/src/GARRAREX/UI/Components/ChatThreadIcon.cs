using System;
using GARRAREX.LibChat;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// A chat thread's icon: the other player's picture for a direct thread, two colours (top and
	/// bottom) for a group. While editing, a press steps the group's colours through the chat
	/// settings' pairs.
	/// </summary>
	public class ChatThreadIcon : MonoBehaviour
	{
		[SerializeField] private RawImage m_ImgProfile;
		[SerializeField] private GameObject m_Group;
		[SerializeField] private Image m_ImgTop;
		[SerializeField] private Image m_ImgBottom;
		[SerializeField] private GameObject m_EditIndicator;

		private string m_SouqaId;
		private int m_ColorIndex;
		private bool m_Editable;

		/// <summary>The group's colours (top, bottom) as hex texts; null for a direct thread.</summary>
		public string[] Colors { get; private set; }

		/// <summary>Told the new colours when the player changes them.</summary>
		public Action<string[]> IconColorsChanged;

		public void SetupDM(string souqaId)
		{
			Unload();
			Colors = null;
			SetGroupVisible(false);
			if (m_ImgProfile == null)
			{
				return;
			}

			m_ImgProfile.gameObject.SetActive(true);
			m_ImgProfile.texture = Services.ProfileImgManager.GetDefaultPicture();
			if (string.IsNullOrEmpty(souqaId))
			{
				return;
			}
			m_SouqaId = souqaId;
			if (Services.ProfileImgManager.Load(this, souqaId, OnPictureLoaded, ProfileImgData.eSize.x128))
			{
				OnPictureLoaded(souqaId, Services.ProfileImgManager.GetDefaultPicture());
			}
		}

		/// <summary>Two valid colours show as they are; anything else shows the default pair.</summary>
		public void SetupGroup(string[] colors)
		{
			Unload();
			if (m_ImgProfile != null)
			{
				m_ImgProfile.gameObject.SetActive(false);
			}
			SetGroupVisible(true);

			if (colors == null || colors.Length < 2 || string.IsNullOrEmpty(colors[0]) || string.IsNullOrEmpty(colors[1]))
			{
				DefaultGroupColor();
				return;
			}
			ApplyColors(colors[0], colors[1]);
		}

		/// <summary>The first pair of the chat settings' group colours.</summary>
		public void DefaultGroupColor()
		{
			m_ColorIndex = 0;
			ChatSettings settings = Services.LibChatManager != null ? Services.LibChatManager.ChatSettings : null;
			string[] top = settings != null ? settings.GroupColorsTop : null;
			string[] bottom = settings != null ? settings.GroupColorsBot : null;
			if (top == null || bottom == null || top.Length == 0 || bottom.Length == 0)
			{
				ApplyColors("FFFFFF", "FFFFFF");
				return;
			}
			ApplyColors(top[0], bottom[0]);
		}

		public void EnableEditing(bool editable)
		{
			m_Editable = editable;
			if (m_EditIndicator != null)
			{
				m_EditIndicator.SetActive(editable);
			}
		}

		/// <summary>While editing: the next pair of the chat settings' group colours.</summary>
		public void OnBtnPressed()
		{
			ChatSettings settings = Services.LibChatManager != null ? Services.LibChatManager.ChatSettings : null;
			if (!m_Editable || settings == null)
			{
				return;
			}
			int count = Mathf.Min(settings.GroupColorsTop.Length, settings.GroupColorsBot.Length);
			if (count == 0)
			{
				return;
			}
			m_ColorIndex = (m_ColorIndex + 1) % count;
			ApplyColors(settings.GroupColorsTop[m_ColorIndex], settings.GroupColorsBot[m_ColorIndex]);
			IconColorsChanged.AttemptInvoke(Colors);
		}

		/// <summary>Stops waiting for the player's picture.</summary>
		public void Unload()
		{
			if (!string.IsNullOrEmpty(m_SouqaId) && Services.Ref.ProfileImgManager.Exists)
			{
				Services.ProfileImgManager.Unload(this, m_SouqaId, OnPictureLoaded);
			}
			m_SouqaId = null;
		}

		private void OnDestroy()
		{
			Unload();
		}

		private void ApplyColors(string top, string bottom)
		{
			Colors = new[] { top, bottom };
			if (m_ImgTop != null)
			{
				m_ImgTop.color = top.ParseColor();
			}
			if (m_ImgBottom != null)
			{
				m_ImgBottom.color = bottom.ParseColor();
			}
		}

		private void SetGroupVisible(bool visible)
		{
			if (m_Group != null)
			{
				m_Group.SetActive(visible);
			}
		}

		private void OnPictureLoaded(string souqaId, Texture2D texture)
		{
			if (m_ImgProfile != null && texture != null && souqaId == m_SouqaId)
			{
				m_ImgProfile.texture = texture;
			}
		}
	}
}
