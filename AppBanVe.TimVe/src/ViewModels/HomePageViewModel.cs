/*
 * Holds the home page's search form: a departure station, an arrival station, a departure date, an
 * optional return date and the _isKhuHoi flag that decides whether the return date is required.
 * When the page is returned to by going back, picked values arrive as navigation parameters from
 * the DanhSachGa and ThongTinNgay pages. On any other navigation the most recent cached search
 * fills in both stations. The search command checks the form in a fixed order, copies the accepted
 * values into Settings and navigates to DanhSachTau. The shared task field lets station picking
 * and the search skip navigating while an earlier navigation has not finished.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.Common.Services;
using Infra.Common.Config;
using Infra.Common.Events;
using Infra.Common.ViewModels;
using Infra.Common.Views;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;

namespace AppBanVe.TimVe.ViewModels
{
		public class HomePageViewModel : ChildBaseViewModel
		{
				/// <summary>
				/// Subscribes to NotificationClickEvent on the UI thread, which Destroy undoes, and
				/// creates the commands. Fields are assigned directly rather than through
				/// properties, so construction raises no change notifications. Both stations start
				/// as placeholders that carry only a display name, and both dates start unset.
				/// </summary>
				public HomePageViewModel(INavigationService navigationService,
						IPageDialogService pageDialogService,
						IEventAggregator eventAggregator,
						ICommonDataService commonDataService) : base(navigationService, eventAggregator, pageDialogService)
				{

						_eventAggregator = eventAggregator;
						_pageDialogService = pageDialogService;
						_commonDataService = commonDataService;

						_eventAggregator.GetEvent<Infra.Common.Events.NotificationClickEvent>()
								.Subscribe(onNotifyClick, ThreadOption.UIThread);

						ChonGaCommand = new DelegateCommand<object>(OnChonGaCommandExecuted);
						DoiGaCommand = new DelegateCommand(OnDoiGaCommandExecuted);
						ChonNgayDiCommand = new DelegateCommand(OnChonNgayDiCommandExecuted);
						ChonNgayVeCommand = new DelegateCommand(OnChonNgayVeCommandExecuted);
						ChonKhuHoiCommand = new DelegateCommand(OnChonKhuHoiCommandExecuted);
						TimKiemTauCommand = new DelegateCommand(OnTimKiemTauCommandExecuted);
						ChonHuongDanHoTroCommand = new DelegateCommand(OnChonHuongDanHoTroCommandExecuted);

						TabChangedEvent += (object s, TabActionValues e) =>
						{
						};

						_ngayDi = null;
						_ngayVe = null;
						_gaDi = new DMGa { TenGa = "Chọn ga đi" };
						_gaDen = new DMGa { TenGa = "Chọn ga đến" };
						_isKhuHoi = true;
				}

				public override void OnNavigatedTo(INavigationParameters parameters)
				{
						base.OnNavigatedTo(parameters);

						// A back navigation brings results from a picker page. Each key is
						// optional, so only the values that page sent replace the current ones.
						// GaDi and GaDen are the same keys this page sends to DanhSachGa, and
						// ngaydi and ngayve are the keys ThongTinNgay sends back.
						if (parameters.GetNavigationMode() == NavigationMode.Back)
						{
								if (parameters.TryGetValue<DMGa>("GaDi", out DMGa gaDiResult))
								{
										_gaDi = gaDiResult;
										RaisePropertyChanged(nameof(GaDi));
								}

								if (parameters.TryGetValue<DMGa>("GaDen", out DMGa gaDenResult))
								{
										_gaDen = gaDenResult;
										RaisePropertyChanged(nameof(GaDen));
								}

								if (parameters.TryGetValue<DateTime>("ngaydi", out DateTime ngaydiResult))
								{
										_ngayDi = ngaydiResult;
										RaisePropertyChanged(nameof(NgayDiText));
								}

								if (parameters.TryGetValue<DateTime>("ngayve", out DateTime ngayveResult))
								{
										_ngayVe = ngayveResult;
										RaisePropertyChanged(nameof(NgayVeText));
								}
						}
						else
						{
								// Orders the cached searches newest first by NgayTimKiem. Only the
								// first entry is used, and it fills both stations but not the
								// dates. With an empty cache the placeholder stations stay in
								// place.
								var cungchangCaches = _commonDataService.getListCungChangCache().OrderByDescending(x => x.NgayTimKiem).Take(5);
								if (cungchangCaches.Count() > 0)
								{
										var cungChang = cungchangCaches.FirstOrDefault();
										_gaDi = cungChang.GaDi;
										_gaDen = cungChang.GaDen;
										RaisePropertyChanged(nameof(GaDi));
										RaisePropertyChanged(nameof(GaDen));
								}
						}
				}

				public override void Destroy()
				{
						// Removes the subscription taken in the constructor, so the aggregator
						// stops calling onNotifyClick on this instance.
						_eventAggregator.GetEvent<NotificationClickEvent>().Unsubscribe(onNotifyClick);
				}

				private async void onNotifyClick(BackGrndMsg msg)
				{
						await FinishLoadingForm.Task;
				}

				/// <summary>
				/// Milliseconds awaited at the end of RaiseChanged.
				/// </summary>
				private const int DelayForUIUpdate = 250;

				TaskCompletionSource<bool> FinishLoadingForm = new TaskCompletionSource<bool>();
				private ICommonDataService _commonDataService;
				private DMGa _gaDi;
				private DMGa _gaDen;
				private DateTime? _ngayDi;
				private DateTime? _ngayVe;
				/// <summary>
				/// When true, the search requires a return date that is not earlier than the
				/// departure date, and Opacity reads 1.0.
				/// </summary>
				private bool _isKhuHoi;

				#region Properties

				#region Gio di
				public DMGa GaDi
				{
						get => _gaDi;
						set => SetProperty(ref _gaDi, value, () => RaisePropertyChanged(nameof(GaDi)));
				}

				public DMGa GaDen
				{
						get => _gaDen;
						set => SetProperty(ref _gaDen, value, () => RaisePropertyChanged(nameof(GaDen)));
				}

				public DateTime? NgayDi
				{
						get => _ngayDi;
						set
						{
								// SetProperty's callback covers NgayDi only, so NgayDiText, which
								// is derived from the same field, is raised separately.
								SetProperty(ref _ngayDi, value, () => RaisePropertyChanged(nameof(NgayDi)));
								RaisePropertyChanged(nameof(NgayDiText));
						}
				}

				public DateTime? NgayVe
				{
						get => _ngayVe;
						set
						{
								SetProperty(ref _ngayVe, value, () => RaisePropertyChanged(nameof(NgayVe)));
								RaisePropertyChanged(nameof(NgayVeText));
						}
				}

				public bool IsKhuHoi
				{
						get => _isKhuHoi;
						set
						{
								SetProperty(ref _isKhuHoi, value, () => RaisePropertyChanged(nameof(IsKhuHoi))); RaisePropertyChanged(nameof(NgayVeText));
								RaisePropertyChanged(nameof(Opacity));
						}
				}

				/// <summary>
				/// Computed on every read, so any code that flips _isKhuHoi must raise Opacity
				/// itself, as the IsKhuHoi setter and OnChonKhuHoiCommandExecuted do.
				/// </summary>
				public float Opacity
				{
						get
						{
								if (_isKhuHoi)
								{
										return 1.0f;
								}
								else
								{
										return 0.5f;
								}

						}
				}

				public DateTime MinDateNgayDi
				{
						get => DateTime.Now;
				}

				/// <summary>
				/// Uses the departure date once one is chosen and otherwise the current time. The
				/// search re-raises it after rejecting a return date that comes before departure.
				/// </summary>
				public DateTime MinDateNgayVe
				{
						get
						{
								if (!_ngayDi.HasValue)
								{
										return DateTime.Now;
								}
								return _ngayDi.Value;
						}
				}

				public string NgayDiText
				{
						get
						{
								if (_ngayDi.HasValue)
								{
										// Two-digit day and month and a four-digit year, so day 3
										// of month 5 shows as 03/05 followed by the year.
										return _ngayDi.Value.ToString("dd/MM/yyyy");
								}
								else
								{
										return "Chọn ngày đi";
								}
						}
				}

				public string NgayVeText
				{
						get
						{
								if (_ngayVe.HasValue)
								{
										return _ngayVe.Value.ToString("dd/MM/yyyy");
								}
								else
								{
										return "Chọn ngày về";
								}
						}
				}

				#endregion

				#endregion

				/// <summary>
				/// Holds the last navigation started by any command. ChonGa and TimKiemTau navigate
				/// only when it is null or completed, which ignores repeated taps while a
				/// navigation is still running. The other commands overwrite it without checking.
				/// </summary>
				private Task task { get; set; }

				#region Func 
				public DelegateCommand ChonKhuHoiCommand { get; }
				private void OnChonKhuHoiCommandExecuted()
				{
						// Writes the field directly and bypasses SetProperty, so all three
						// dependent properties are raised by hand.
						_isKhuHoi = !_isKhuHoi;
						RaisePropertyChanged(nameof(IsKhuHoi));
						RaisePropertyChanged(nameof(NgayVeText));
						RaisePropertyChanged(nameof(Opacity));
				}

				public DelegateCommand DoiGaCommand { get; }
				private void OnDoiGaCommandExecuted()
				{
						// Swaps only when both stations have a positive Id. A placeholder station,
						// which was never picked, blocks the swap.
						if (_gaDi.Id > 0 && _gaDen.Id > 0)
						{
								var gaDi = _gaDi;
								_gaDi = _gaDen;
								_gaDen = gaDi;
								RaisePropertyChanged(nameof(GaDi));
								RaisePropertyChanged(nameof(GaDen));
						}
				}
				public DelegateCommand ChonNgayDiCommand { get; }
				private void OnChonNgayDiCommandExecuted()
				{
						// Stores the flag before navigating because ThongTinNgayViewModel reads
						// Settings.IsKhuHoi in its constructor to choose between single-date and
						// range selection. The ischieudi value of true opens the picker on the
						// departure side.
						Settings.IsKhuHoi = _isKhuHoi;

						var navigationParams = new NavigationParameters();
						navigationParams.Add("ngaydi", _ngayDi);
						navigationParams.Add("ngayve", _ngayVe);
						navigationParams.Add("ischieudi", true);
						task = NavigateAsync("ThongTinNgay", navigationParams, true);
				}

				public DelegateCommand ChonNgayVeCommand { get; }
				private void OnChonNgayVeCommandExecuted()
				{
						Settings.IsKhuHoi = _isKhuHoi;
						var navigationParams = new NavigationParameters();
						navigationParams.Add("ngaydi", _ngayDi);
						navigationParams.Add("ngayve", _ngayVe);
						// Same as ChonNgayDi, except that ischieudi is false, so the picker opens
						// on the return side.
						navigationParams.Add("ischieudi", false);
						task = NavigateAsync("ThongTinNgay", navigationParams, true);
				}

				public DelegateCommand<object> ChonGaCommand { get; }
				/// <summary>
				/// The command parameter is forwarded unchanged as isGaDi. The current stations are
				/// sent along, and the picked station comes back through OnNavigatedTo under GaDi
				/// or GaDen.
				/// </summary>
				private void OnChonGaCommandExecuted(object isChonGaDi)
				{
						if (task == null || (task != null && task.IsCompleted))
						{
								var navigationParams = new NavigationParameters();
								navigationParams.Add("isGaDi", isChonGaDi);
								navigationParams.Add("GaDi", _gaDi);
								navigationParams.Add("GaDen", _gaDen);
								task = NavigateAsync("DanhSachGa", navigationParams, true);
						}
				}

				public DelegateCommand TimKiemTauCommand { get; }

				/// <summary>
				/// Checks run in this order: stations, then departure date, then the return date
				/// and its order. The first failed check alerts and returns. If a station is
				/// missing while a navigation is still pending, the station branch is skipped and
				/// the date checks run anyway.
				/// </summary>
				private async void OnTimKiemTauCommandExecuted()
				{
						if (_gaDi.Id == 0 || _gaDen.Id == 0)
						{
								if (task == null || (task != null && task.IsCompleted))
								{
										await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn cần chọn ga đi và ga đến của hành trình. Vui lòng chọn ga!", "Đồng ý");
										var navigationParams = new NavigationParameters();
										// Opens the station list on the departure side if the
										// departure station is missing, and otherwise on the
										// arrival side.
										navigationParams.Add("isGaDi", _gaDi.Id == 0 ? true : false);
										navigationParams.Add("GaDi", _gaDi);
										navigationParams.Add("GaDen", _gaDen);
										task = NavigateAsync("DanhSachGa", navigationParams, true);
										return;
								}
						}

						if (!_ngayDi.HasValue)
						{
								await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn cần chọn ngày đi của hành trình!", "Đồng ý");
								return;
						}

						if (_isKhuHoi)
						{
								if (!_ngayVe.HasValue)
								{
										await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn cần chọn ngày về của hành trình!", "Đồng ý");
										return;
								}
								else
								{
										// Settings.NgayVe is written before the order check, so it
										// keeps the new value even when the check rejects it.
										Settings.NgayVe = _ngayVe;

										// The comparison is strict, so a same-day return passes.
										// For example, departure on the 10th with return on the
										// 9th is rejected, while return on the 10th is accepted.
										if (_ngayDi.HasValue && Settings.NgayVe < _ngayDi.Value)
										{
												await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn cần chọn ngày về lớn hơn ngày đi của hành trình!", "Đồng ý");
												RaisePropertyChanged( nameof(MinDateNgayVe));
												return;
										}
								}
						}

						Settings.IsKhuHoi = _isKhuHoi;
						Settings.NgayDi = _ngayDi.Value;
						Settings.GaDi = _gaDi;
						Settings.GaDen = _gaDen;

						// Only the two station codes and the departure date go into the request.
						// The return date reaches later pages only through Settings.
						var input = new TimKiemTauInput() { MaGaDi = _gaDi.MaGa, MaGaDen = _gaDen.MaGa, NgayDi = _ngayDi.Value, LoaiCho = null, BookingCode = null };

						if (task == null || (task != null && task.IsCompleted))
						{		
								var navigationParams = new NavigationParameters();
								navigationParams.Add("input", input);
								// Calls _navigationService directly rather than the base
								// NavigateAsync helper used by the other commands.
								task = _navigationService.NavigateAsync("DanhSachTau", navigationParams);
						}
				}

				public DelegateCommand ChonHuongDanHoTroCommand { get; }

				private void OnChonHuongDanHoTroCommandExecuted()
				{
						var navigationParams = new NavigationParameters();
						navigationParams.Add("url", Configuration.Website + "#/huongdan");
						navigationParams.Add("tieude", "Hướng dẫn");
						task = NavigateAsync("WebViewDanhMuc", navigationParams, true);
				}
				#endregion

				/// <summary>
				/// Re-raises every date-related property and Opacity, then awaits DelayForUIUpdate
				/// (250 ms). Because the method is async void, callers cannot wait for that delay.
				/// </summary>
				public async void RaiseChanged()
				{
						RaisePropertyChanged(nameof(NgayDi));
						RaisePropertyChanged(nameof(NgayVe));
						RaisePropertyChanged(nameof(NgayDiText));
						RaisePropertyChanged(nameof(NgayVeText));
						RaisePropertyChanged(nameof(Opacity));
						await Task.Delay(DelayForUIUpdate);
				}
		}
}
