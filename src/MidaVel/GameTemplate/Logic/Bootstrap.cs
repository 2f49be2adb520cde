/*
 * Runs before the first scene loads, registering the popup and sound singletons and then
 * additively loading each scene listed in the BootstrapData asset except the one already active.
 */
using MidaVel.PopupMediator;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MidaVel.GameTemplate.GenericStateMachine;

namespace MidaVel.GameTemplate.Logic
{
	public static class Bootstrap
	{
		private static List<object> systems = new List<object>();
		
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		public static void Boot()
		{
			InitializeSystems();
			LoadApplicationDependencies();
		}

		public static void InitializeSystems()
		{
			systems.Add(PopupMediator.PopupMediator.Instance);
			SoundMediator.Initialize();
			systems.Add(SoundMediator.Instance);
		}
		
		public static void LoadApplicationDependencies()
		{
			var bootstrapData = BootstrapData.LoadAsset();

			if (bootstrapData != null)
			{
				var scenes = new List<string>(bootstrapData.SceneDependencies);
				
				string currentSceneName = SceneManager.GetActiveScene().name;
				// Remove drops only the first match, so if the active scene is listed twice, it is
				// still loaded once more.
				scenes.Remove(currentSceneName);

				foreach (var scene in scenes)
				{
					SceneManager.LoadScene(scene, LoadSceneMode.Additive);	
				}
			}
		}
	}
}
