// Game-server stand-in: profile, money and agency. Password change, phone verification with a code,
// the safe (withdrawal needs an OTP), transfers with a fee and an OTP, the transfer log, nickname
// details and lock/unlock, agency statistics from the transfers kept, agents, gift codes, money
// conversion and the money history. Codes are printed to the log (the stand-in for the SMS).
// Operator lines on stdin: "agent NICKNAME" makes a level-1 agent, "giftcode CODE AMOUNT" adds a code.
module.exports = function profile(ctx) {
  const { on, log, byNickname, hash, now } = ctx;
  const transfers = [];
  const gifts = new Map(); // code -> { amount, usedBy }
  const moneyLogs = [];    // { userId, service, moneyType, change, balance, time, note }
  const fail = (s, e, status, message) => s.emit(e, { status, message });
  const amount = (v) => { const n = Number(v); return Number.isInteger(n) && n > 0 ? n : 0; };

  // service 10: game results; service 1: transfers, safe, gift codes, conversion. moneyType 0 diamond, 1 gold.
  ctx.moneyLog = (a, service, moneyType, change, note) => {
    moneyLogs.push({ userId: a.userId, service, moneyType, change, balance: a[ctx.moneyKey(moneyType)], time: now(), note });
  };

  ctx.operator = (line) => {
    let m = /^agent\s+(\S+)$/.exec(line);
    if (m) { const a = byNickname(m[1]); if (a) { a.userType = 1; log(`[agent] ${a.nickname} is a level-1 agent`); } return; }
    m = /^giftcode\s+(\S+)\s+(\d+)$/.exec(line);
    if (m) { gifts.set(m[1].toUpperCase(), { amount: Number(m[2]), usedBy: null }); log(`[giftcode] ${m[1].toUpperCase()} ${m[2]}`); }
  };

  on('change_password', (s, d, a) => {
    if (a.passwordHash !== hash(d.oldPassword)) return fail(s, 'change_password', 1, 'Mật khẩu cũ không đúng');
    if (String(d.newPassword || '').length < 6) return fail(s, 'change_password', 2, 'Mật khẩu mới phải từ 6 ký tự');
    a.passwordHash = hash(d.newPassword);
    s.emit('change_password', { status: 0, message: 'Đổi mật khẩu thành công' });
  });

  on('register_phone', (s, d, a) => {
    if (a.auth === 1) return fail(s, 'register_phone', 1, 'Tài khoản đã được xác thực');
    if (!/^0\d{9,10}$/.test(String(d.phone || ''))) return fail(s, 'register_phone', 2, 'Số điện thoại không hợp lệ');
    a.pendingPhone = String(d.phone);
    ctx.sendCode(a, 'register_phone');
    s.emit('register_phone', { status: 0, message: 'Mã xác thực đã được gửi' });
  });
  on('enter_code_register_phone', (s, d, a) => {
    if (String(d.phone) !== a.pendingPhone || !ctx.takeCode(a, 'register_phone', d.code)) return fail(s, 'enter_code_register_phone', 1, 'Mã xác thực không đúng');
    a.phone = a.pendingPhone;
    a.auth = 1;
    s.emit('enter_code_register_phone', { status: 0, message: 'Xác thực thành công' });
  });

  const needsPhone = (s, e, a) => { if (a.auth !== 1) { fail(s, e, 5, 'Bạn cần xác thực số điện thoại trước'); return true; } return false; };

  on('add_diamond_safe', (s, d, a) => {
    const n = amount(d.diamond);
    if (!n || n > a.diamond) return fail(s, 'add_diamond_safe', 1, 'Số Bon không hợp lệ hoặc không đủ');
    a.diamond -= n; a.diamondSafe += n;
    ctx.moneyLog(a, 1, 0, -n, 'Gửi két');
    s.emit('add_diamond_safe', { status: 0, diamond: a.diamond, diamondSafe: a.diamondSafe });
  });
  on('get_otp_diamond_safe', (s, d, a) => {
    if (needsPhone(s, 'get_otp_diamond_safe', a)) return;
    ctx.sendCode(a, 'diamond_safe');
    s.emit('get_otp_diamond_safe', { status: 0, message: 'Mã OTP đã được gửi' });
  });
  on('get_diamond_safe', (s, d, a) => {
    const n = amount(d.diamond);
    if (!ctx.takeCode(a, 'diamond_safe', d.code)) return fail(s, 'get_diamond_safe', 1, 'Mã OTP không đúng');
    if (!n || n > a.diamondSafe) return fail(s, 'get_diamond_safe', 2, 'Số Bon trong két không đủ');
    a.diamondSafe -= n; a.diamond += n;
    ctx.moneyLog(a, 1, 0, n, 'Rút két');
    s.emit('get_diamond_safe', { status: 0, diamond: a.diamond, diamondSafe: a.diamondSafe });
  });

  on('transfer_money', (s, d, a) => {
    if (needsPhone(s, 'transfer_money', a)) return;
    ctx.sendCode(a, 'transfer_money');
    s.emit('transfer_money', { status: 0, message: 'Mã OTP đã được gửi' });
  });
  on('enter_code_transfer_money', (s, d, a) => {
    const to = byNickname(d.receiverNickname), n = amount(d.diamond);
    if (!to || to === a) return fail(s, 'enter_code_transfer_money', 1, 'Người nhận không hợp lệ');
    if (!n || n > a.diamond) return fail(s, 'enter_code_transfer_money', 2, 'Số Bon không hợp lệ hoặc không đủ');
    if (!ctx.takeCode(a, 'transfer_money', d.code)) return fail(s, 'enter_code_transfer_money', 3, 'Mã OTP không đúng');
    // a level-1 agent pays no fee, nor does a level-2 agent sending to a level-1 agent; others pay 2%, and
    // the fee and the amount received are each rounded down, as the client's preview shows them
    const free = a.userType === 1 || (a.userType === 2 && to.userType === 1);
    const fee = free ? 0 : Math.floor(n * 2 / 100), rev = free ? n : Math.floor(n * 98 / 100);
    a.diamond -= n; to.diamond += rev;
    ctx.moneyLog(a, 1, 0, -n, 'Chuyển cho ' + to.nickname);
    ctx.moneyLog(to, 1, 0, rev, 'Nhận từ ' + a.nickname);
    transfers.push({ from: a, to, diamondTransfer: n, fee, diamondRev: rev, at: Date.now(), time: now(), content: String(d.content || '') });
    log(`[transfer] ${a.nickname} -> ${to.nickname} ${n} (fee ${fee})`);
    s.emit('enter_code_transfer_money', { status: 0, message: 'Chuyển thành công ' + rev + ' Bon cho ' + to.nickname, diamond: a.diamond });
  });
  on('get_money_transfer_log', (s, d, a) => {
    const other = d.nickname ? String(d.nickname).toLowerCase() : null;
    const rows = transfers.filter((t) => (t.from === a || t.to === a) && (!other || [t.from, t.to].some((x) => x !== a && x.nickname.toLowerCase() === other)));
    s.emit('get_money_transfer_log', {
      status: 0,
      transferLogInfos: rows.reverse().map((t) => ({ fromNickname: t.from.nickname, toNickname: t.to.nickname, diamondTransfer: t.diamondTransfer, fee: t.fee, diamondRev: t.diamondRev, time: t.time, content: t.content })),
    });
  });

  const isAgent = (a) => a.userType === 1 || a.userType === 2;
  on('get_details_nickname', (s, d, a) => {
    if (!isAgent(a)) return fail(s, 'get_details_nickname', 1, 'Chỉ đại lý mới xem được thông tin này');
    const u = byNickname(d.nickname);
    if (!u) return fail(s, 'get_details_nickname', 2, 'Nickname không tồn tại');
    s.emit('get_details_nickname', { status: 0, userInfo: { userId: u.userId, nickname: u.nickname, username: u.userName, diamond: u.diamond, gold: u.gold, diamondSafe: u.diamondSafe, userType: u.userType, state: u.state } });
  });
  on('change_user_state', (s, d, a) => {
    const u = ctx.accounts.find((x) => String(x.userId) === String(d.userId));
    if (!isAgent(a)) return fail(s, 'change_user_state', 1, 'Chỉ đại lý mới khóa được tài khoản');
    if (!u || u === a || isAgent(u)) return fail(s, 'change_user_state', 2, 'Không thể đổi trạng thái tài khoản này');
    u.state = Number(d.state) === 1 ? 1 : 0;
    log(`[state] ${u.nickname} ${u.state === 1 ? 'locked' : 'unlocked'} by ${a.nickname}`);
    s.emit('change_user_state', { status: 0, message: 'Thành công' });
  });

  // statistics: the diamond an agent sent or received, summed by minute, hour, day, week or month
  const bucket = { minute: 16, hour: 13, day: 10, month: 7 };
  on('get_thong_ke_agency', (s, d, a) => {
    const u = byNickname(d.nickname);
    if (!u || !isAgent(u)) return fail(s, 'get_thong_ke_agency', 1, 'Tài khoản không phải đại lý');
    const sums = new Map();
    for (const t of transfers.filter((x) => x.from === u || x.to === u)) {
      let key;
      if (d.group === 'week') { const day = new Date(t.at); day.setUTCDate(day.getUTCDate() - ((day.getUTCDay() + 6) % 7)); key = 'Tuần ' + day.toISOString().slice(0, 10); }
      else key = t.time.slice(0, bucket[d.group] || 10);
      sums.set(key, (sums.get(key) || 0) + t.diamondTransfer);
    }
    s.emit('get_thong_ke_agency', { status: 0, agencyTransferDiamondInfos: [...sums].map(([time, diamond]) => ({ time, diamond })) });
  });

  on('change_user_type', (s, d, a) => {
    const u = byNickname(d.nickname);
    if (a.userType !== 1) return fail(s, 'change_user_type', 1, 'Chỉ đại lý cấp 1 mới thêm được đại lý');
    if (!u) return fail(s, 'change_user_type', 2, 'Nickname không tồn tại');
    if (isAgent(u)) return fail(s, 'change_user_type', 3, u.nickname + ' đã là đại lý');
    u.userType = 2;
    u.agentOf = a;
    s.emit('change_user_type', { status: 0, message: 'Đã thêm ' + u.nickname + ' làm đại lý cấp 2' });
  });
  on('get_list_agency', (s) => {
    const agents = ctx.accounts.filter(isAgent).map((u) => ({ nickname: u.nickname, userType: u.userType, phone: u.phone || '' }));
    s.emit('get_list_agency', { status: 0, agencyInfos: agents });
  });

  on('enter_gift_code', (s, d, a) => {
    const g = gifts.get(String(d.code || '').trim().toUpperCase());
    if (!g) return fail(s, 'enter_gift_code', 1, 'Mã quà tặng không đúng');
    if (g.usedBy) return fail(s, 'enter_gift_code', 2, 'Mã quà tặng đã được sử dụng');
    g.usedBy = a;
    a.diamond += g.amount;
    ctx.moneyLog(a, 1, 0, g.amount, 'Gift code');
    s.emit('enter_gift_code', { status: 0, message: 'Nhận thành công ' + g.amount + ' Bon', diamond: a.diamond });
  });
  // diamond (Bon) to gold (bạc), one for one
  on('convert_money', (s, d, a) => {
    const n = amount(d.moneyToConvert);
    if (!n || n > a.diamond) return fail(s, 'convert_money', 1, 'Số Bon không hợp lệ hoặc không đủ');
    a.diamond -= n; a.gold += n;
    ctx.moneyLog(a, 1, 0, -n, 'Đổi bạc');
    ctx.moneyLog(a, 1, 1, n, 'Đổi bạc');
    s.emit('convert_money', { status: 0, message: 'Đổi thành công ' + n + ' bạc', diamond: a.diamond, gold: a.gold });
  });
  on('get_money_history', (s, d, a) => {
    const service = Number(d.service), moneyType = Number(d.moneyType);
    const rows = moneyLogs.filter((m) => m.userId === a.userId && m.service === service && m.moneyType === moneyType).slice(-50).reverse();
    s.emit('get_money_history', { status: 0, service, moneyType, moneyHistories: rows.map(({ time, note, change, balance }) => ({ time, service: note, money: change, balance })) });
  });
};
