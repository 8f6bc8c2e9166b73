/*
 * Runs train, fare and seat requests against the remote API on background tasks and reports
 * results through Prism events, not through return values. Callers await only completion and read
 * outcomes from the matching Finish event subscription. Each request sends the stored access token
 * and treats StatusCode 0 with non-null Data as success. It then publishes a BackGrndMsg whose
 * first string is a Finish tag or "ERROR". Seat requests change the DMToaXeVatLy or DMLoaiChoVatLy
 * passed in and raise its change notification first. The fare-range step runs locally on the lists
 * it gets and writes into the NhomCho it receives.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.TimVe.Adapter;
using AppBanVe.TimVe.Events;

using Infra.Common.Events;
using Prism.Events;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Infra.Common.DTO;
using System.Web;
using System.Net.Http;
#endregion

namespace AppBanVe.TimVe.Services
{
    public class TimVeService : ITimVeService
    {
        /// <summary>
        /// Results reach subscribers only through this aggregator's events; the tasks returned by
        /// the request methods carry no data.
        /// </summary>
        IEventAggregator _eventAggregator;
        /// <summary>
        /// Pause of 250 milliseconds applied before publishing train search and seat request
        /// results.
        /// </summary>
        const int DelayForUIUpdate = 250;
        /// <summary>
        /// Used here only to initialise cache data at construction.
        /// </summary>
        private ITimVeDataService _dataService;

        public TimVeService(IEventAggregator eventAggregator, ITimVeDataService dataService)
        {
            _eventAggregator = eventAggregator;
            _dataService = dataService;
            // Runs inside the constructor, so cache initialisation is done before any request
            // method can be called.
            _dataService.InitCacheData(false);
        }

        /// <summary>
        /// Fetches trains matching input and converts their three timestamps to local time. Only
        /// trains with free seats are enabled. It stores the returned booking code in Settings and
        /// publishes the list on FinishTimKiemTauEvent; on failure it publishes "ERROR" with a null
        /// payload.
        /// </summary>
        public Task GetDSTauAsync(TimKiemTauInput input)
        {
            // Task.Run unwraps the async lambda, so the returned task completes only after the
            // event has been published.
            return Task.Run(async () =>
            {
                var result = await DatabaseApiAdapter.GetDSTauAsync(input, Settings.Current.AccessToken);
                if (result.StatusCode == 0 && result.Data != null)
                {
                    var dsTau = new ObservableCollection<DMTau>();

                    // A success response is expected to carry ListTau; an empty list still
                    // produces an empty collection published as success.
                    foreach (var tau in result.Data.ListTau)
                    {
                        // ToLocalTime treats Utc and Unspecified values as UTC and returns a value
                        // already of Local kind unchanged.
                        tau.NgayXP = tau.NgayXP.ToLocalTime();
                        tau.NgayDi = tau.NgayDi.ToLocalTime();
                        tau.NgayDen = tau.NgayDen.ToLocalTime();

                        // Trains with TongChoCon 0 or below stay in the list but are disabled,
                        // e.g. 0 free seats gives IsEnabled false and 1 gives true.
                        if (tau.TongChoCon > 0)
                        {
                            tau.IsEnabled = true;
                        }
                        else
                        {
                            tau.IsEnabled = false;
                        }

                        dsTau.Add(tau);
                    }
                    await Task.Delay(DelayForUIUpdate);
                    // The booking code is saved before publishing, so subscribers handling the
                    // event can already read it from Settings.
                    Settings.BookingCode = result.Data.BookingCode;
                    _eventAggregator.GetEvent<FinishTimKiemTauEvent>().Publish(new BackGrndMsg("Finish_TimKiemTau", " Tìm kiếm tàu thành công", dsTau));
                }
                else
                    _eventAggregator.GetEvent<FinishTimKiemTauEvent>().Publish(new BackGrndMsg("ERROR", "Tìm kiếm tàu lỗi", null));
            });
        }

        /// <summary>
        /// Fetches the fare table for one train and publishes its BangGiaVes unchanged on
        /// FinishGetBangGiaVeByTauIdEvent, or "ERROR" with a null payload.
        /// </summary>
        public Task GetBangGiaVeByTauIdAsync(GetBangGiaVeByTauInput input)
        {
            return Task.Run(async () =>
            {
                var result = await DatabaseApiAdapter.GetBangGiaVeByTauIdAsync(input, Settings.Current.AccessToken);
                if (result.StatusCode == 0 && result.Data != null)
                {
                    _eventAggregator.GetEvent<FinishGetBangGiaVeByTauIdEvent>().Publish(new BackGrndMsg("FinishGetBangGiaVeByTauId", "Lấy giá theo tàu thành công", result.Data.BangGiaVes));
                }
                else
                    _eventAggregator.GetEvent<FinishGetBangGiaVeByTauIdEvent>().Publish(new BackGrndMsg("ERROR", "Lấy giá vé theo tàu lỗi", null));
            });
        }

        /// <summary>
        /// Loads seat data for one carriage and rebuilds toaxe in place. Main seats are copied as
        /// returned. When any extra seats come back, twenty placeholder extra seats numbered 1 to
        /// 20 are created, and each one whose ChoSo matches a returned extra seat is replaced by
        /// it. The caller's own toaxe is then published.
        /// </summary>
        public Task TimKiemChoByToaXeAsync(TimKiemChoByToaXeInput input, DMToaXeVatLy toaxe)
        {
            return Task.Run(async () =>
            {
                var result = await DatabaseApiAdapter.TimKiemChoByToaXeAsync(input, Settings.Current.AccessToken);
                if (result.StatusCode == 0 && result.Data != null)
                {
                    // result is already known to be non-null; this branch adds the ChoChinhs
                    // check, and a missing main-seat list is reported as an error.
                    if (result != null && result.Data.ChoChinhs != null)
                    {
                        // New lists replace seats from an earlier load, so loading the same
                        // carriage again does not pile up entries.
                        toaxe.Chos = new List<DMLoaiChoVatLy>();
                        toaxe.Chos.AddRange(result.Data.ChoChinhs);
                        // ChoPhus is reset even when the response has no extra seats, leaving it
                        // empty in that case.
                        toaxe.ChoPhus = new List<DMLoaiChoVatLy>();
                        // The response's ChoPhus is read without a null check, so a success
                        // response must include it, possibly empty.
                        if (result.Data.ChoPhus.Count > 0)
                        {
                            // The placeholders all share Status 1, TicketId 0, type GP, price 0
                            // and IsGhePhu true; only ChoSo differs.
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 1,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 2,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 3,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 4,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 5,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 6,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 7,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 8,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 9,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 10,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 11,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 12,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 13,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 14,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 15,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 16,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 17,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 18,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 19,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });
                            // Last placeholder; a returned extra seat numbered above 20 finds no
                            // slot in the loop below and is not added.
                            toaxe.ChoPhus.Add(new DMLoaiChoVatLy()
                            {
                                Status = new ChoStatus()
                                {
                                    Status = 1,
                                    TicketId = 0
                                },
                                ChoSo = 20,
                                LoaiCho = "GP",
                                GiaVe = 0,
                                IsGhePhu = true,
                            });

                            // Each returned extra seat takes the place of the placeholder with the
                            // same number, keeping the list in order 1 to 20, e.g. a returned seat
                            // 7 lands at index 6.
                            foreach (var gp in result.Data.ChoPhus)
                            {
                                // Set on the returned object so it carries the same extra-seat
                                // flag as the placeholder it replaces.
                                gp.IsGhePhu = true;

                                // Matches by number only; if two returned seats share a number,
                                // the second replaces the first one already inserted, so the last
                                // one wins.
                                var isDuplicateNumber = toaxe.ChoPhus.Where(x => x.ChoSo == gp.ChoSo).FirstOrDefault();

                                if (isDuplicateNumber != null)
                                {
                                    // The index is read before Remove so that Insert puts the
                                    // returned seat back in the same slot.
                                    var idx = toaxe.ChoPhus.IndexOf(isDuplicateNumber);
                                    toaxe.ChoPhus.Remove(isDuplicateNumber);
                                    toaxe.ChoPhus.Insert(idx, gp);
                                }

                            }
                        }


                        // The carriage status is set after both seat lists are rebuilt, so the
                        // single RaiseObjChange below covers all the changes.
                        toaxe.ToaXeStatus = result.Data.ChoChinhStatus;
                        toaxe.RaiseObjChange();
                        // The payload is the caller's toaxe instance itself, now holding the new
                        // lists and status.
                        _eventAggregator.GetEvent<FinishTimKiemChoByToaXeEvent>().Publish(new BackGrndMsg("Finish_TimKiemChoByToaXe", " Tìm kiếm chỗ thành công", toaxe));
                    }
                    else
                    {
                        // Success StatusCode but no main seats gives the same error text as a
                        // failed call.
                        _eventAggregator.GetEvent<FinishTimKiemChoByToaXeEvent>().Publish(new BackGrndMsg("ERROR", "Tìm kiếm chỗ không thành công.", null));
                    }

                }
                else
                {
                    _eventAggregator.GetEvent<FinishTimKiemChoByToaXeEvent>().Publish(new BackGrndMsg("ERROR", "Tìm kiếm chỗ không thành công.", null));

                }
            });
        }

        /// <summary>
        /// Asks the API to release a ticket and publishes on FinishNhaVeEvent; only Data.Status 1
        /// counts as success. Every path passes cho as the payload, so subscribers know which seat
        /// was meant, and cho itself is not changed.
        /// </summary>
        public Task NhaVeAsync(NhaVeInput input, DMLoaiChoVatLy cho)
        {
            return Task.Run(async () =>
            {
                var result = await DatabaseApiAdapter.NhaVeAsync(input, Settings.Current.AccessToken);
                if (result.StatusCode == 0 && result.Data != null)
                {
                    if (result.Data.Status == 1)
                        _eventAggregator.GetEvent<FinishNhaVeEvent>().Publish(new BackGrndMsg("Finish_NhaVe", "Nhả vé thành công", cho));
                    else
                        _eventAggregator.GetEvent<FinishNhaVeEvent>().Publish(new BackGrndMsg("ERROR", "Nhả vé không thành công", cho));
                }
                else
                    _eventAggregator.GetEvent<FinishNhaVeEvent>().Publish(new BackGrndMsg("ERROR", "Nhả vé không thành công", cho));
            });
        }

        /// <summary>
        /// Requests a hold on seat cho and updates its status and hold deadline from the response
        /// code. It raises the seat's change notification, waits 250 ms, then publishes exactly one
        /// message on FinishXinVeEvent. A failed call leaves cho unchanged.
        /// </summary>
        public Task XinVeAsync(XinVeInput input, DMLoaiChoVatLy cho)
        {
            return Task.Run(async () =>
            {
                var result = await DatabaseApiAdapter.XinVeAsync(input, Settings.Current.AccessToken);
                if (result.StatusCode == 0 && result.Data != null)
                {
                    // Every switch branch assigns mes, so the publish below never sends null.
                    var mes = default(BackGrndMsg);
                    // The deadline is first set to the request time, so any code other than 1
                    // leaves it at now rather than in the future.
                    cho.ThoiHanGiuVe = DateTime.Now;

                    switch (result.Data.Status)
                    {
                        // Held: the deadline is now plus Duration seconds, e.g. Duration 600 ends
                        // the hold ten minutes after the response, and the message text is null.
                        case 1:
                            //Thanh cong
                            cho.Status.Status = (short)SeatStatus.DangGiu;
                            cho.Status.Duration = result.Data.Duration;
                            cho.ThoiHanGiuVe = DateTime.Now.AddSeconds(result.Data.Duration);
                            mes = new BackGrndMsg("Finish_XinVe", null, cho);
                            break;
                        case 2:
                            //Ve ban roi.
                            cho.Status.Status = (short)SeatStatus.DaBan;
                            mes = new BackGrndMsg("Finish_XinVe", "Vé đã bị bán", cho);
                            break;
                        case 3:
                            //Ve dang giao dich
                            cho.Status.Status = (short)SeatStatus.DangXuLy;
                            mes = new BackGrndMsg("Finish_XinVe", "Vé đang giao dịch bởi người khác", cho);
                            break;
                        // Codes 8 and 9 only report a reason; the seat status is left as it was.
                        case 8:
                            //Ve bị chặn do sắp đến giờ xuất bến
                            mes = new BackGrndMsg("Finish_XinVe", "Vé bị chặn do sắp đến giờ đi tàu.", cho);
                            break;
                        case 9:
                            mes = new BackGrndMsg("Finish_XinVe", "Vé tết chưa mở bán.", cho);
                            break;
                        // Any other code is reported as ERROR with null text, still carrying cho.
                        default:
                            mes = new BackGrndMsg("ERROR", null, cho);
                            break;
                    }

                    // Raised once after the switch, so bound views pick up the new status and
                    // deadline before the event goes out.
                    cho.RaiseObjChange();

                    await Task.Delay(DelayForUIUpdate);

                    _eventAggregator.GetEvent<FinishXinVeEvent>().Publish(mes);
                }
                else
                    _eventAggregator.GetEvent<FinishXinVeEvent>().Publish(new BackGrndMsg("ERROR", "Xin vé không thành công", cho));
            });
        }

        /// <summary>
        /// Releases a list of tickets and publishes the whole response Data on
        /// FinishNhaVeListEvent; unlike the other requests, nothing is published when the call
        /// fails.
        /// </summary>
        public Task NhaVeListAsync(NhaVeListInput input)
        {
            return Task.Run(async () =>
            {
                var result = await DatabaseApiAdapter.NhaVeListAsync(input, Settings.Current.AccessToken);
                if (result.StatusCode == 0 && result.Data != null)
                {
                    _eventAggregator.GetEvent<FinishNhaVeListEvent>().Publish(new BackGrndMsg("Finish_NhaVeList", "Kết quả nhả danh sách vé", result.Data));
                }
            });
        }

        /// <summary>
        /// Tính khoảng giá vé theo nhóm chỗ / hiển thị trên chọn 1 nhóm tàu.
        /// </summary>
        public Task CalcKhoangGiaByNhomChoAsync(List<DMLoaiCho> bangGiaVe, List<DMToaXeVatLy> listToaXe, NhomCho nhomCho)
        {
            // Publishes no event; its only output is KhoangGiaText on nhomCho plus the
            // property-change notification.
            return Task.Run(() =>
            {
                // Any exception, such as a NullReferenceException from a null NhomChoWeb, Code or
                // ListLoaiCho, is swallowed and leaves KhoangGiaText as it was.
                try
                {
                    var dmLoaiCho = new List<DMLoaiCho>();
                    // Carriages match when NhomChoWeb contains the group code case-insensitively,
                    // a substring test, e.g. code "ab" matches "XABY".
                    var dmToaXeNhomCho = listToaXe.Where(x => x.NhomChoWeb.ToLower().Contains(nhomCho.Code.ToLower())).ToList();
                    // An empty match list leaves dmLoaiCho empty, and the text is cleared below.
                    if (dmToaXeNhomCho != null)
                    {
                        for (int i = 0; i < bangGiaVe.Count; i++)
                        {
                            // Fares of 0 or less are left out of the range.
                            if (bangGiaVe[i].GiaVe > 0)
                            {
                                // A fare is added once per matching carriage that lists its seat
                                // type, so it can appear several times; repeats don't change the
                                // minimum or maximum.
                                for (int j = 0; j < dmToaXeNhomCho.Count; j++)
                                {
                                    if (dmToaXeNhomCho[j].ListLoaiCho.Contains(bangGiaVe[i].LoaiCho))
                                    {
                                        dmLoaiCho.Add(bangGiaVe[i]);
                                    }
                                }
                            }
                        }

                        if (dmLoaiCho.Count() > 0)
                        {
                            if (dmLoaiCho.Count() == 1)
                            {
                                // The shown value is GiaVe plus 1 with a k suffix, e.g. GiaVe 349
                                // gives "350k".
                                nhomCho.KhoangGiaText = (dmLoaiCho[0].GiaVe + 1).ToString() + "k";
                            }
                            else
                            {
                                // Sorting ascending puts the lowest fare first and the highest
                                // last, e.g. fares 200, 350, 200 give "201k - 351k".
                                int fistValue = dmLoaiCho.OrderBy(x => x.GiaVe).ToList()[0].GiaVe + 1;
                                int lastValue = dmLoaiCho.OrderBy(x => x.GiaVe).ToList()[dmLoaiCho.Count - 1].GiaVe + 1;

                                // Several entries with one price collapse to one value, e.g. two
                                // entries of 300 give "301k"; any entry then has that price.
                                if (fistValue == lastValue)
                                {
                                    nhomCho.KhoangGiaText = (dmLoaiCho[0].GiaVe + 1).ToString() + "k";
                                }
                                else
                                {
                                    nhomCho.KhoangGiaText = fistValue.ToString() + "k - " + lastValue.ToString() + "k";
                                }
                            }

                            // Raised by name after the text is set in either non-empty case, so
                            // bindings on KhoangGiaText refresh.
                            nhomCho.RaisePropertyChange("KhoangGiaText");
                        }
                        else
                        {
                            // When no matching carriage has a positive fare, the text is cleared
                            // and the change is still announced.
                            nhomCho.KhoangGiaText = "";
                            nhomCho.RaisePropertyChange("KhoangGiaText");
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
        }
    }
}
