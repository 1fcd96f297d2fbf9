// Script shared by the exam cell pages (loaded by CAPMaster.master).

// Shows a message; msg is "id,kind,title!icon,class,text".
function DisplayMessage(msg, timeout) {
    var parts = msg.split(',');
    alert(parts.slice(4).join(','));
}

// Reads a "dd-MM-yyyy" (or dd/MM/yyyy) text box as a Date; null when empty or not a date.
function _readDate(id) {
    var el = document.getElementById(id);
    var p = el ? el.value.split(/[-\/]/) : [];
    if (p.length != 3) return null;
    var d = new Date(p[2], p[1] - 1, p[0]);
    return isNaN(d.getTime()) ? null : d;
}

// False when the date in the box is not a date, or is after today and future dates are not allowed.
function DateCheckVij(id, unused, noFuture) {
    var d = _readDate(id);
    if (d == null) return false;
    return !(noFuture && d > new Date());
}

// False when the first date is after the second.
function CompareDatesVij(fromId, toId) {
    var f = _readDate(fromId), t = _readDate(toId);
    return f != null && t != null && f <= t;
}
