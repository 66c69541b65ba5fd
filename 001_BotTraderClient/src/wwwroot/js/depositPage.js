// Deposit: the forms open once a payment method is chosen; the mobile form's "Select another
// Payment Method" closes it again.
function setDepositFormsShown(isShown) {
    document.querySelectorAll('.payment__pslist__form, .payment__pslist__form_mob').forEach(function (form) {
        form.style.display = isShown ? '' : 'none';
    });
}

function openDesktopPaymentForm() {
    setDepositFormsShown(true);
}

function changePaymentType() {
    document.querySelector('.payment__pslist__form_mob').style.display = 'none';
}

setDepositFormsShown(document.querySelector('.payment__pslist__button_active') !== null);
