/*
 * Tests the shared image viewer and the camera-selection flow by driving the running app through
 * AppFixture helpers and HostRunner taps. Each test first resets the app. The viewer test seeds
 * three images in the backend store and checks paging and download. The camera test points the
 * camera at a folder of written photos and checks retake, accept and cancel. Both tests rely on
 * test photos and stored files using the same Png bytes, so results can be matched by content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppBanVe.Host;
using AppBanVe.Host.Services;
using Infra.Common.ViewModels;
using Infra.Common.Views;
using Infra.PhotoCamera.Models;
using Infra.PhotoCamera.Services;
using Infra.PhotoCamera.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xunit;
using static AppBanVe.Tests.AppFixture;

namespace AppBanVe.Tests
{
    /// <summary>The shared screens of Infra.Common.Form.CommonModule (image viewer) and the photo services (camera flow).</summary>
    [Collection("app")]
    public class InfraTests
    {
        /// <summary>
        /// The fixture is shared by every test in the "app" collection, so each test calls Reset
        /// before it touches state.
        /// </summary>
        readonly AppFixture app;
        public InfraTests(AppFixture app) => this.app = app;

        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        /// <summary>
        /// Writes count copies of Png as p1.png … pN.png under DataDir/folder and returns MediaFile
        /// wrappers for the same paths, in order.
        /// </summary>
        List<MediaFile> Photos(string folder, int count)
        {
            var dir = Directory.CreateDirectory(Path.Combine(app.DataDir, folder)).FullName;
            for (int i = 1; i <= count; i++) File.WriteAllBytes(Path.Combine(dir, "p" + i + ".png"), Png);
            return Enumerable.Range(1, count).Select(i => new MediaFile(Path.Combine(dir, "p" + i + ".png"))).ToList();
        }

        [Fact]
        public async Task DetailImage_pages_through_the_images_and_downloads_the_shown_one()
        {
            await app.Reset();
            var urls = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                var id = "img" + Guid.NewGuid().ToString("N");
                // The store is shared with the running backend, so writes take its Sync lock.
                lock (app.State.Sync) app.State.Files[id] = new AppBanVe.Backend.StoredFile { Id = id, Name = i + ".png", Bytes = Png, ContentType = "image/png" };
                urls.Add(app.Server + "files/s/" + id);
            }
            // Index 1 opens on the middle image, so the position text must read "2/3".
            await Navigate("DetailImage", new NavigationParameters { { "dsHinhAnh", urls }, { "index", 1 } });
            var vm = await ViewModel<DetailImageViewModel>();
            Assert.Contains("\"2/3\"", await HostRunner.Show());
            var carousel = (PanCardView.CarouselView)((RelativeLayout)((ContentPage)await CurrentPage()).Content).Children[0];
            // Selecting index 2 should move the counter to "3/3" and the zoom path to the third
            // URL.
            await Ui(() => carousel.SelectedIndex = 2); // a swipe to the last image
            Assert.Equal(("3/3", urls[2]), (vm.PositionText, vm.ZoomPath));
            await HostRunner.Tap("Tải về");
            Assert.DoesNotContain("Tải về", await HostRunner.Show());
            var album = Path.Combine(app.DataDir, "storage", "DCIM", "uFleet");
            // The download finishes asynchronously, so this polls until a file with exactly the
            // Png bytes appears in the album folder.
            await WaitUntil(() => Directory.Exists(album) && Directory.GetFiles(album).Any(f => File.ReadAllBytes(f).SequenceEqual(Png)));
            // Moving back to index 0 checks that the download button still shows for an image that
            // was not downloaded.
            await Ui(() => carousel.SelectedIndex = 0);
            Assert.True(vm.IsShowDownload); // only the downloaded image loses its button
            await HostRunner.Tap("Thoát");
            Assert.IsNotType<DetailImage>(await CurrentPage());
        }

        [Fact]
        public async Task Camera_flow_retakes_on_request_and_cancels_when_nothing_is_ticked()
        {
            await app.Reset();
            Photos("camera", 2);
            // The camera reads its photos from this folder, which holds p1.png and p2.png.
            Environment.SetEnvironmentVariable("APPBANVE_CAMERA", Path.Combine(app.DataDir, "camera"));
            var start = await CurrentPage();
            var media = new MediaService(Infra.Common.Helpers.Settings.NavigationService, new MediaPickerService());

            // The task stays pending until a choice is made on the selection screen, so it is
            // awaited only after the taps.
            var taking = await Ui(() => media.TakePhotoCameraAsync());
            var vm = await Selection(null);
            var first = vm.ImageList[0].MediaFile1.Path;
            await Ui(() => vm.MediaFile1Command.Execute(vm.ImageList[0]));
            await HostRunner.Tap("Chụp lại ảnh");
            // A retake opens a new selection screen, so this waits for a view model other than the
            // previous one.
            vm = await Selection(vm);
            Assert.NotEqual(first, vm.ImageList[0].MediaFile1.Path); // the camera's next photo
            await HostRunner.Tap("Chọn 1 ảnh");
            // Exactly one file comes back, and it is the retaken photo; navigation then returns to
            // the starting page.
            Assert.Equal(vm.ImageList[0].MediaFile1.Path, Assert.Single(await taking).Path);
            Assert.Same(start, await CurrentPage());

            taking = await Ui(() => media.TakePhotoCameraAsync());
            vm = await Selection(vm);
            await Ui(() => vm.MediaFile1Command.Execute(vm.ImageList[0]));
            // This button ends the flow with a null result rather than an empty list.
            await HostRunner.Tap("Không chọn ảnh nào");
            Assert.Null(await taking);
            Assert.Same(start, await CurrentPage());
        }

        /// <summary>
        /// Polls the leaf page until its binding context is a SelectMediaFileViewModel other than
        /// before; passing null accepts the first one found.
        /// </summary>
        static async Task<SelectMediaFileViewModel> Selection(SelectMediaFileViewModel before)
        {
            await WaitUntil(() => Screen.Leaf(Screen.Root()).BindingContext is SelectMediaFileViewModel v && v != before);
            return await ViewModel<SelectMediaFileViewModel>();
        }
    }
}
