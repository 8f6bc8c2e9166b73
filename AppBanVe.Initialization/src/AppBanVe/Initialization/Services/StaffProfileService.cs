/*
 * Runs profile updates and avatar uploads on worker threads and reports each result only through
 * the UpdateUserInfo and UpdateUserAvatar Prism events. A failure is marked by the payload code
 * "ERROR". The returned tasks let callers tell whether work is still running.
 */
using Infra.Common.Events;
using Infra.Common.Form.Models;
using Infra.PhotoCamera.Models;
using Infra.PhotoCamera.Services;
using Modules.Authentication.Adapter;
using Modules.Initialize.Events;
using Prism.Events;
using System;
using System.Threading.Tasks;
using AppBanVe.Common.Helpers;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AppBanVe.Initialization.Services
{
    public class StaffProfileService : IStaffProfileService
    {
        IEventAggregator _eventAggregator;
        IMediaService _mediaService;
        public StaffProfileService(IEventAggregator eventAggregator,IMediaService mediaService)
        {
            _eventAggregator = eventAggregator;
            _mediaService = mediaService;
        }
        /// <summary>
        /// On status 0 the global profile becomes the input object, and its UserName and TenNV are
        /// copied into settings before success is published. Otherwise the server's message is
        /// published. If the adapter throws, the returned task faults and no event is sent.
        /// </summary>
        public Task CapNhatThongTinNhanVien(NhanVienModel input)
        {
            return Task.Run(async () =>
            {
                var result = await DatabaseApiAdapter.CapNhatThongTinNhanVienAsync(input, Common.Helpers.Settings.Current.AccessToken);
                if (result.StatusCode == 0)
                {
                    Common.Helpers.Settings.Current.UserProfile = input;
                    Common.Helpers.Settings.Current.UserName = Common.Helpers.Settings.Current.UserProfile.UserName;
                    Common.Helpers.Settings.Current.UserFullName = Common.Helpers.Settings.Current.UserProfile.TenNV;
                    _eventAggregator.GetEvent<UpdateUserInfo>().Publish(new BackGrndMsg("UpdateUserInfo", "Finish update user infor"));
                }
                else
                {
                    _eventAggregator.GetEvent<UpdateUserInfo>().Publish(new BackGrndMsg("ERROR", result.Message));
                }
            });
        }
        /// <summary>
        /// The camera or gallery picker is started on the main thread, and the last media item
        /// returned is uploaded. A null result ends quietly with no event. The upload uses the
        /// company and file key from the global profile, not from the passed one. Success sets
        /// Avarta only on the passed object and does not send it to the server here.
        /// </summary>
        public Task UpdateAvata(NhanVienModel UserProfile,string source)
        {
            return Task.Run(async () =>
            {
                var action = await Device.InvokeOnMainThreadAsync<IList<MediaFile>>(()=> {
                    return source== "Camera"? _mediaService.TakePhotoCameraAsync(default(System.Threading.CancellationToken)): _mediaService.PickPhotoGaleryAsync(default(System.Threading.CancellationToken));
                });
                if (action == null)
                {
                    return;
                }
                var media = action[action.Count - 1];
                var MediaLink = await MediaHelper.UploadImageAsyncNewV2(Settings.Current.UserProfile.MaCT, Settings.Current.UserProfile.FileAPIKey, media);
                if (!string.IsNullOrEmpty(MediaLink))
                {
                    UserProfile.Avarta = MediaLink;
                    _eventAggregator.GetEvent<UpdateUserAvatar>().Publish(new BackGrndMsg("Update Avatar", "Upload Avatar success", UserProfile.Avarta));
                }
                else
                {
                    _eventAggregator.GetEvent<UpdateUserAvatar>().Publish(new BackGrndMsg("ERROR", "Có lỗi khi upload ảnh"));
                }
            });
        }
    }
}
