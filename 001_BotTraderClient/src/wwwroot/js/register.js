// Registration steps: the offers first, the form once an offer is chosen, the result once the
// form is filled.
function showRegisterStep(step) {
    [1, 2, 3].forEach(function (number) {
        document.querySelector('.paneltab' + number).style.display = number === step ? '' : 'none';
    });
}

function OfferIsSelected() {
    showRegisterStep(2);
}

// True when every input of the form holds text; otherwise the empty ones are marked.
function DataIsFilled() {
    var isFilled = true;
    document.querySelectorAll('.paneltab2 input').forEach(function (input) {
        var isEmpty = input.value.trim() === '';
        input.style.borderColor = isEmpty ? 'red' : '';
        isFilled = isFilled && !isEmpty;
    });
    if (isFilled) {
        showRegisterStep(3);
    }
    return isFilled;
}

showRegisterStep(1);
