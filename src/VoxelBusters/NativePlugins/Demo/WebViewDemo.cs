/*
 * Inspector-set inputs for the web view demo: a URL, an HTML string, JavaScript to load and to
 * evaluate, and a list of URL schemes, which defaults to unity, mailto and tel.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace VoxelBusters.NativePlugins.Demo
{
	public class WebViewDemo : NPDisabledFeatureDemo
	{
		[SerializeField]
		private		string		m_url;
		[SerializeField, Multiline(6)]
		private		string		m_HTMLString;
		[SerializeField]
		private		string		m_javaScript;
		[SerializeField]
		private		string		m_evalString;
		[SerializeField]
		private		string[]	m_schemeList = new string[]{"unity", "mailto", "tel"};
	
	}
}
