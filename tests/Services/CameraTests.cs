using DG.Tweening;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class CameraTests : EngineTest
    {
        [Fact]
        public void ScriptedMoveCentresThePointAndThePlayersDragStaysWithinTheBounds()
        {
            var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
            var camera = cameraObject.AddComponent<Camera>();
            var isometric = cameraObject.AddComponent<IsometricCamera>();
            var controller = cameraObject.AddComponent<IsometricCameraController>();
            isometric.WorldLowerBound = isometric.WorldSoftLowerBound = new Vector3(-30, 0, -30);
            isometric.WorldUpperBound = isometric.WorldSoftUpperBound = new Vector3(30, 0, 30);

            var target = new Vector3(4, 1, -3);
            var done = false;
            controller.MoveTo(target, 0.5f).OnComplete(() => done = true);
            Assert.True(EngineLoop.RunUntil(() => done, 2));
            var onScreen = camera.WorldToScreenPoint(target);
            Assert.Equal(Screen.width / 2f, onScreen.x, 1);
            Assert.Equal(Screen.height / 2f, onScreen.y, 1);

            // The player drags the map far to the left, which would show what lies right of the bounds.
            controller.SetUserInteraction(true);
            EngineLoop.MouseMove(new Vector3(900, 900));
            EngineLoop.MouseDown(null);
            EngineLoop.Frame();
            for (int x = 800; x >= -20000; x -= 400)
            {
                EngineLoop.MouseMove(new Vector3(x, 900));
                EngineLoop.Frame();
            }

            EngineLoop.MouseUp();
            EngineLoop.Frame();
            // The right edge of the view (H grows to the right) stops at the upper bound.
            var rightEdge = IsometricCamera.WorldToIsometricPoint(camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2f)));
            Assert.Equal(30f, (rightEdge.x + rightEdge.z) / 2f, 1);
        }
    }
}
