// Stand-in for calendarDateInput.js, the outside date-input script that the pages load from
// ../default/DataControls/ (not in the repository); scripts/setup.sh copies this file there.
// DateInput(name, required, format, defaultDate) writes, where it is called, a text box (id and name
// = name) that holds the date in format: YYYY, MM and DD with any separators, e.g. 'YYYY-MM-DD' or
// 'DD-MM-YYYY'. A required box without a default starts at today's date. DateInputHtml gives the same
// box as HTML, for boxes added later.
function DateInputHtml(name, required, format, defaultDate)
{
    format = format || 'YYYY-MM-DD';
    var value = defaultDate || (required ? DateInputFormat(new Date(), format) : '');
    return "<input type='text' id='" + name + "' name='" + name + "' size='10' maxlength='" + format.length + "' placeholder='" + format
        + "' value='" + value + "' />";
}

function DateInput(name, required, format, defaultDate)
{
    document.write(DateInputHtml(name, required, format, defaultDate));
}

function DateInputFormat(date, format)
{
    var pad = function (n) { return (n < 10 ? '0' : '') + n; };
    return format.replace('YYYY', date.getFullYear()).replace('MM', pad(date.getMonth() + 1)).replace('DD', pad(date.getDate()));
}
