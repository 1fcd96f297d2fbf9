// Stand-in for calendarDateInput.js, the outside date-input script that the pages load from
// ../default/DataControls/ (not in the repository); scripts/setup.sh copies this file there.
// DateInput(name, required, format, defaultDate) writes, where it is called, a text box (id and name
// = name) that holds the date in format: YYYY, MM and DD with any separators, e.g. 'YYYY-MM-DD' or
// 'DD-MM-YYYY'. A required box without a default starts at today's date. A box whose text is not a
// date in its format is shown red. DateInputHtml gives the same box as HTML, for boxes added later;
// DateInputParse(text, format) gives the Date, or null.
function DateInputHtml(name, required, format, defaultDate)
{
    format = format || 'YYYY-MM-DD';
    var value = defaultDate || (required ? DateInputFormat(new Date(), format) : '');
    return "<input type='text' id='" + name + "' name='" + name + "' size='10' maxlength='" + format.length + "' placeholder='" + format
        + "' value='" + value + "' onchange=\"this.style.backgroundColor = this.value == '' || DateInputParse(this.value, '" + format + "') ? '' : '#fcc';\" />";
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

function DateInputParse(text, format)
{
    format = format || 'YYYY-MM-DD';
    var y = format.indexOf('YYYY'), m = format.indexOf('MM'), d = format.indexOf('DD');
    if (text == null || text.length != format.length || !/^\d+$/.test(text.substr(y, 4) + text.substr(m, 2) + text.substr(d, 2)))
        return null;
    var date = new Date(text.substr(y, 4), text.substr(m, 2) - 1, text.substr(d, 2));
    return DateInputFormat(date, format) == text ? date : null;
}
